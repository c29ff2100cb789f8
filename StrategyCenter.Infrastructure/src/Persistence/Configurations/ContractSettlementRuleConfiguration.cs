/*
 * Maps settlement rules to the "contractSettlementRule" table in the same way as roll rules. The
 * key is symbol root plus contract month. Root and month are converted to their underlying values
 * and rebuilt through From(...).Value. There is one optional price with five decimal places, plus
 * the schedule and trigger columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Infrastructure.Persistence.Configurations;

internal sealed class ContractSettlementRuleConfiguration : IEntityTypeConfiguration<ContractSettlementRuleEntity>
{
    public void Configure(EntityTypeBuilder<ContractSettlementRuleEntity> builder)
    {
        // There is one settlement rule per root and contract month; the entity's own Id is
        // ignored.
        builder.ToTable("contractSettlementRule")
            .HasKey(r => new { r.SymbolRoot, r.ContractMonth });

        builder.Ignore(r => r.Id);

        builder.Property(r => r.SymbolRoot)
            .HasColumnName("symbolRoot")
            .HasMaxLength(SymbolRoot.MaxLength)
            .HasConversion(symbolRoot => symbolRoot.Value, symbolRoot => SymbolRoot.From(symbolRoot).Value)
            .IsRequired();

        builder.Property(r => r.ContractMonth)
            .HasColumnName("contractMonth")
            .HasMaxLength(ContractMonth.MaxLength)
            .HasConversion(month => month.Value, month => ContractMonth.From(month).Value)
            .IsRequired();

        // decimal(15,5) allows 10 integer and 5 fractional digits, and the price may stay null.
        builder.Property(r => r.SettlementPrice)
            .HasColumnName("settlementPrice")
            .HasColumnType("decimal(15,5)")
            .IsRequired(false);

        builder.Property(r => r.ScheduleDatetime)
            .HasColumnName("scheduleDatetime")
            .IsRequired();

        // The default of false applies when EF Core sees the CLR default and omits the column on
        // insert.
        builder.Property(r => r.Triggered)
            .HasColumnName("triggered")
            .HasDefaultValue(false)
            .IsRequired();

        builder.Property(r => r.TriggeredDatetime)
            .HasColumnName("triggeredDatetime")
            .IsRequired(false);
    }
}
