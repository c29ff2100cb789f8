/*
 * Maps the per-strategy performance summary entity onto the performanceOverview table for Entity
 * Framework Core. It gives each stored figure a camel-case column name, a fixed decimal precision
 * for money and ratio values, and a required or optional flag. Rows hang off a strategy through
 * StrategyId and are removed along with it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Infrastructure.Persistence.Configurations;

internal sealed class PerformanceOverviewConfiguration : IEntityTypeConfiguration<PerformanceOverviewEntity>
{
    public void Configure(EntityTypeBuilder<PerformanceOverviewEntity> builder)
    {
        // The composite key of StrategyId and Period allows one row per strategy per period, so
        // saving a second overview for the same pair is a key conflict and recomputing a period
        // means updating the existing row.
        builder.ToTable("performanceOverview")
            .HasKey(o => new { o.StrategyId, o.Period });

        // These three members get no column, so EF neither writes nor reads them. Whatever they
        // hold after a load comes from the entity, not the table. Id can go unmapped because the
        // composite key identifies the row.
        builder.Ignore(o => o.Id);
        builder.Ignore(o => o.RiskRewardRatio);
        builder.Ignore(o => o.Recommended);

        builder.Property(o => o.StrategyId)
            .HasColumnName("strategyId")
            .HasConversion(id => id.Value, id => StrategyId.From(id))
            .IsRequired();

        builder.Property(o => o.Period)
            .HasColumnName("period")
            .HasEnumerationNameConversion(false)
            .IsRequired();

        // decimal(6,3) holds values up to 999.999 with three decimals. The money figures below use
        // decimal(20,5), which allows 15 digits before the point and 5 after, so 12.3456789 is
        // stored with only five fractional digits.
        builder.Property(o => o.WinRate)
            .HasColumnName("winRate")
            .HasColumnType("decimal(6,3)")
            .IsRequired();

        builder.Property(o => o.TotalPnl)
            .HasColumnName("totalPnl")
            .HasColumnType("decimal(20,5)")
            .IsRequired();

        builder.Property(o => o.AvgPnl)
            .HasColumnName("avgPnl")
            .HasColumnType("decimal(20,5)")
            .IsRequired();

        builder.Property(o => o.AvgWin)
            .HasColumnName("avgWin")
            .HasColumnType("decimal(20,5)")
            .IsRequired();

        builder.Property(o => o.AvgLoss)
            .HasColumnName("avgLoss")
            .HasColumnType("decimal(20,5)")
            .IsRequired();

        builder.Property(o => o.MaxTotalProfit)
            .HasColumnName("maxTotalProfit")
            .HasColumnType("decimal(20,5)")
            .IsRequired();

        // The two extreme timestamps are nullable, unlike every other column here, so an overview
        // can be saved with no time recorded for its peak profit or loss.
        builder.Property(o => o.MaxTotalProfitDatetime)
            .HasColumnName("maxTotalProfitDatetime")
            .IsRequired(false);

        builder.Property(o => o.MaxTotalLoss)
            .HasColumnName("maxTotalLoss")
            .HasColumnType("decimal(20,5)")
            .IsRequired();

        builder.Property(o => o.MaxTotalLossDatetime)
            .HasColumnName("maxTotalLossDatetime")
            .IsRequired(false);

        builder.Property(o => o.MaxDrawdown)
            .HasColumnName("maxDrawdown")
            .HasColumnType("decimal(20,5)")
            .IsRequired();

        builder.Property(o => o.Drawdown)
            .HasColumnName("drawdown")
            .HasColumnType("decimal(20,5)")
            .IsRequired();

        builder.Property(o => o.NumOfTrades)
            .HasColumnName("numOfTrades")
            .IsRequired();

        builder.Property(o => o.NumOfWinTrades)
            .HasColumnName("numOfWinTrades")
            .IsRequired();

        builder.Property(o => o.NumOfLossTrades)
            .HasColumnName("numOfLossTrades")
            .IsRequired();

        builder.Property(o => o.MaxConsecutiveWinTrades)
            .HasColumnName("maxConsecutiveWinTrades")
            .IsRequired();

        builder.Property(o => o.MaxConsecutiveLossTrades)
            .HasColumnName("maxConsecutiveLossTrades")
            .IsRequired();

        // Ratios use narrower types: profitFactor keeps 7 integer digits, while return on
        // investment and drawdown ratio keep 9, each with three decimals.
        builder.Property(o => o.ProfitFactor)
            .HasColumnName("profitFactor")
            .HasColumnType("decimal(10,3)")
            .IsRequired();

        builder.Property(o => o.ReturnOnInvestment)
            .HasColumnName("returnOnInvestment")
            .HasColumnType("decimal(12,3)")
            .IsRequired();

        builder.Property(o => o.MaxDrawdownRatio)
            .HasColumnName("maxDrawdownRatio")
            .HasColumnType("decimal(12,3)")
            .IsRequired();

        builder.Property(o => o.MaxSingleTradeProfit)
            .HasColumnName("maxSingleTradeProfit")
            .HasColumnType("decimal(20,5)")
            .IsRequired();

        builder.Property(o => o.MaxSingleTradeLoss)
            .HasColumnName("maxSingleTradeLoss")
            .HasColumnType("decimal(20,5)")
            .IsRequired();

        // Cascade delete means that removing a strategy also removes all of its overview rows.
        builder.HasOne(o => o.Strategy)
            .WithMany(s => s.PerformanceOverviews)
            .HasForeignKey(o => o.StrategyId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
