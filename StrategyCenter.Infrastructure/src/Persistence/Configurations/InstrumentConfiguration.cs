/*
 * Maps instruments to the "instrument" table. The Id property holds the symbol root, stored in a
 * column named "symbolRoot". Value objects are converted to their underlying values and rebuilt
 * through From(...).Value. The two string lists are flattened into comma-joined text, and custom
 * value comparers make change tracking compare them by element sequence. Decimal columns get
 * explicit precision. Several numeric and flag columns have database defaults.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;

namespace StrategyCenter.Infrastructure.Persistence.Configurations;

internal sealed class InstrumentConfiguration : IEntityTypeConfiguration<InstrumentEntity>
{
    public void Configure(EntityTypeBuilder<InstrumentEntity> builder)
    {
        // Instruments are keyed by their symbol root alone, so each root has at most one row.
        builder.ToTable("instrument").HasKey(inst => inst.Id);

        // The column is named after the symbol root because Id is a SymbolRoot, limited to
        // SymbolRoot.MaxLength.
        builder.Property(inst => inst.Id)
            .HasColumnName("symbolRoot")
            .HasMaxLength(SymbolRoot.MaxLength)
            .HasConversion(
                root => root.Value,
                root => SymbolRoot.From(root).Value
            )
            .IsRequired();

        // No length limit is set here, so the column uses the provider's default string size.
        builder.Property(inst => inst.MarketHoursName)
            .HasColumnName("marketHoursName")
            .HasConversion(
                hoursName => hoursName.Value,
                hoursName => MarketHoursName.From(hoursName).Value)
            .IsRequired();

        builder.Property(inst => inst.DisplayName)
            .HasColumnName("displayName")
            .HasMaxLength(30)
            .IsRequired();

        builder.Property(inst => inst.Exchange)
            .HasColumnName("exchange")
            .HasMaxLength(30)
            .IsRequired();

        // Optional; a null month is stored as NULL and the From conversion does not run on it.
        builder.Property(inst => inst.CurrentContractMonth)
            .HasColumnName("currentContractMonth")
            .HasMaxLength(ContractMonth.MaxLength)
            .HasConversion(
                contractMonth => contractMonth.Value,
                contractMonth => ContractMonth.From(contractMonth).Value)
            .IsRequired(false);

        builder.Property(inst => inst.NumOfDisplayContracts)
            .HasColumnName("numOfDisplayContracts")
            .IsRequired();

        // decimal(15, 3) keeps 12 integer digits and 3 fractional ones.
        builder.Property(inst => inst.Margin)
            .HasColumnName("margin")
            .HasColumnType("decimal(15, 3)")
            .IsRequired();

        // The list is stored as one string, so ["A","B"] becomes "A,B" and splits back into a
        // List. An empty list becomes "" and reads back as empty because empty entries are
        // dropped. Elements must not contain commas, since reading splits on every comma. The
        // comparer treats two lists with the same elements in the same order as unchanged.
        builder.Property(inst => inst.AvailableContracts)
            .HasColumnName("availableContracts")
            .HasConversion(v => string.Join(",", v), v => v.Split(",", StringSplitOptions.RemoveEmptyEntries).ToList())
            .Metadata.SetValueComparer(
                new ValueComparer<IReadOnlyList<string>>((obj, otherObj) => obj.SequenceEqual(otherObj),
                    obj => obj.GetHashCode(), obj => obj));

        // This follows the same comma format as AvailableContracts, but Split's array is returned
        // directly instead of a List.
        builder.Property(inst => inst.TradingSymbolRoots)
            .HasColumnName("tradingSymbolRoots")
            .HasConversion(v => string.Join(",", v), v => v.Split(",", StringSplitOptions.RemoveEmptyEntries))
            .Metadata.SetValueComparer(
                new ValueComparer<IReadOnlyList<string>>((obj, otherObj) => obj.SequenceEqual(otherObj),
                    obj => obj.GetHashCode(), obj => obj));

        builder.Property(inst => inst.Commission)
            .HasColumnName("commission")
            .HasColumnType("decimal(15, 5)")
            .HasConversion(
                commission => commission.Value,
                commission => Commission.From(commission).Value
            )
            .IsRequired();

        // decimal(6, 3) limits slippage to 3 integer digits, at most 999.999.
        builder.Property(inst => inst.SlippagePoint)
            .HasColumnName("slippagePoint")
            .HasColumnType("decimal(6, 3)")
            .HasConversion(
                point => point.Value,
                point => SlippagePoint.From(point).Value
            )
            .IsRequired();

        // When EF Core sees the CLR default of 0 it omits the column on insert, so the database
        // stores 1. The same holds for BigPointValue.
        builder.Property(inst => inst.PriceTick)
            .HasColumnName("priceTick")
            .HasColumnType("decimal(12, 5)")
            .HasDefaultValue(1m)
            .IsRequired();

        builder.Property(inst => inst.BigPointValue)
            .HasColumnName("bigPointValue")
            .HasColumnType("decimal(10, 3)")
            .HasDefaultValue(1m)
            .IsRequired();

        builder.Property(inst => inst.Currency)
            .HasColumnName("currency")
            .HasEnumerationNameConversion()
            .IsRequired();

        builder.Property(inst => inst.InitialCapital)
            .HasColumnName("initialCapital")
            .HasColumnType("decimal(15, 3)")
            .IsRequired();

        // Both flags default to false in the database, so a new instrument starts out neither
        // displayed nor traded unless it is set explicitly.
        builder.Property(inst => inst.EnableDisplay)
            .HasColumnName("enableDisplay")
            .HasDefaultValue(false)
            .IsRequired();

        builder.Property(inst => inst.EnableTrading)
            .HasColumnName("enableTrading")
            .HasDefaultValue(false)
            .IsRequired();


        // Audit info

        builder.Property(inst => inst.UpdatedDatetime)
            .HasColumnName("updatedDatetime")
            .IsRequired();
    }
}
