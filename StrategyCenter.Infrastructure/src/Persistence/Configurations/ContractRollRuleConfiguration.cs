/*
 * Maps the roll-rule entity to the "contractRollRule" table for EF Core. Rows are keyed by symbol
 * root and previous contract month. Value-object properties are stored as their underlying values
 * and rebuilt on read through their From(...).Value factories. Both prices are optional decimals,
 * and the triggered flag falls back to a database default.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Infrastructure.Persistence.Configurations;

internal sealed class ContractRollRuleConfiguration : IEntityTypeConfiguration<ContractRollRuleEntity>
{
    public void Configure(EntityTypeBuilder<ContractRollRuleEntity> builder)
    {
        // Because the key is the pair of root and outgoing month, a second rule for the same root
        // and previous month collides with the first.
        builder.ToTable("contractRollRule")
            .HasKey(r => new { r.SymbolRoot, r.PreviousContractMonth });

        // The entity's Id is not stored; the composite key is what identifies a row.
        builder.Ignore(r => r.Id);

        builder.Property(r => r.SymbolRoot)
            .HasColumnName("symbolRoot")
            .HasMaxLength(SymbolRoot.MaxLength)
            .HasConversion(symbolRoot => symbolRoot.Value,
                symbolRoot => SymbolRoot.From(symbolRoot).Value)
            .IsRequired();

        // Previous and next months share ContractMonth's length limit and its read-back factory.
        builder.Property(r => r.PreviousContractMonth)
            .HasColumnName("previousContractMonth")
            .HasMaxLength(ContractMonth.MaxLength)
            .HasConversion(month => month.Value,
                month => ContractMonth.From(month).Value)
            .IsRequired();

        builder.Property(r => r.NextContractMonth)
            .HasColumnName("nextContractMonth")
            .HasMaxLength(ContractMonth.MaxLength)
            .HasConversion(month => month.Value,
                month => ContractMonth.From(month).Value)
            .IsRequired();

        // decimal(15,5) keeps 10 integer digits and 5 fractional ones, so 1234567890.12345 fits
        // exactly.
        builder.Property(r => r.PreviousContractPrice)
            .HasColumnName("previousContractPrice")
            .HasColumnType("decimal(15,5)")
            .IsRequired(false);

        builder.Property(r => r.NextContractPrice)
            .HasColumnName("nextContractPrice")
            .HasColumnType("decimal(15,5)")
            .IsRequired(false);

        builder.Property(r => r.ScheduleDatetime)
            .HasColumnName("scheduleDatetime")
            .IsRequired();

        // With a database default of false, EF Core leaves the column out of an INSERT whose value
        // is false, and the database fills it in.
        builder.Property(r => r.Triggered)
            .HasColumnName("triggered")
            .HasDefaultValue(false)
            .IsRequired();

        // Optional, so a row that has not been triggered can carry a null time.
        builder.Property(r => r.TriggeredDatetime)
            .HasColumnName("triggeredDatetime")
            .IsRequired(false);
    }
}
