/*
 * Maps portfolio snapshots onto the portfolio table for Entity Framework Core. Each row holds the
 * cumulative and daily profit and loss figures for one strategy and timestamp, and is deleted
 * along with its strategy.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Infrastructure.Persistence.Configurations;

internal sealed class PortfolioConfiguration : IEntityTypeConfiguration<PortfolioEntity>
{
    public void Configure(EntityTypeBuilder<PortfolioEntity> builder)
    {
        // Strategy and Datetime form the key, so two snapshots for the same strategy at the same
        // instant cannot both be saved. Id has no column.
        builder.ToTable("portfolio")
            .HasKey(p => new { p.StrategyId, p.Datetime });
        
        builder.Ignore(p => p.Id);

        builder.Property(p => p.StrategyId)
            .HasColumnName("strategyId")
            .HasConversion(id => id.Value, id => StrategyId.From(id))
            .IsRequired();

        builder.Property(p => p.Datetime)
            .HasColumnName("datetime")
            .IsRequired();

        // Column names such as unRealizedPnl differ in case from the property names and must match
        // the table as it exists. Every PnL column uses decimal(15,5), which gives 10 integer
        // digits and 5 fractional digits.
        builder.Property(p => p.UnrealizedPnl)
            .HasColumnName("unRealizedPnl")
            .HasColumnType("decimal(15,5)")
            .IsRequired();

        builder.Property(p => p.RealizedPnl)
            .HasColumnName("realizedPnl")
            .HasColumnType("decimal(15,5)")
            .IsRequired();

        builder.Property(p => p.NetPnl)
            .HasColumnName("netPnl")
            .HasColumnType("decimal(15,5)")
            .IsRequired();

        builder.Property(p => p.DailyUnrealizedPnl)
            .HasColumnName("dailyUnRealizedPnl")
            .HasColumnType("decimal(15,5)")
            .IsRequired();
        
        builder.Property(p => p.DailyRealizedPnl)
            .HasColumnName("dailyRealizedPnl")
            .HasColumnType("decimal(15,5)")
            .IsRequired();
        
        builder.Property(p => p.DailyNetPnl)
            .HasColumnName("dailyNetPnl")
            .HasColumnType("decimal(15,5)")
            .IsRequired();
        
        builder.HasOne(p => p.Strategy)
            .WithMany(s => s.Portfolios)
            .HasForeignKey(p => p.StrategyId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
