/*
 * Maps a strategy signal onto the "strategySignal" table, storing the symbol value object as a
 * string. The strategy's own id serves as both the key and the foreign key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Infrastructure.Persistence.Configurations;

internal sealed class StrategySignalConfiguration : IEntityTypeConfiguration<StrategySignalEntity>
{
    public void Configure(EntityTypeBuilder<StrategySignalEntity> builder)
    {
        builder.ToTable("strategySignal").HasKey(s => s.Id);

        builder.Property(s => s.Symbol)
            .HasColumnName("symbol")
            .HasMaxLength(Symbol.MaxLength)
            .HasConversion(symbol => symbol.Value, symbol => Symbol.From(symbol).Value)
            .IsRequired();

        builder.Property(s => s.Position).HasColumnName("position").IsRequired();

        // Allows up to 8 integer digits and 7 decimal places.
        builder.Property(s => s.Price).HasColumnName("price")
            .HasColumnType("decimal(15, 7)").IsRequired();

        builder.Property(s => s.ServerDatetime).HasColumnName("serverDatetime").IsRequired();

        builder.Property(s => s.KbarDatetime).HasColumnName("kbarDatetime").IsRequired();

        builder.Property(s => s.FileWriteDatetime).HasColumnName("fileWriteDatetime").IsRequired();

        // This is a shared-key one-to-one relationship, so a strategy has at most one signal row,
        // keyed by its id. With NoAction the database does not cascade, so the signal row must be
        // removed before its strategy.
        builder
            .HasOne(s => s.Strategy)
            .WithOne(s => s.StrategySignal)
            .HasForeignKey<StrategySignalEntity>(s => s.Id)
            .OnDelete(DeleteBehavior.NoAction);
    }
}
