/*
 * Maps trading symbol roots onto the "tradingSymbolRoot" table. The symbol root string itself is
 * the primary key, and a name of up to 30 characters is stored beside it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.TradingSymbolRoots;

namespace StrategyCenter.Infrastructure.Persistence.Configurations;

internal sealed class TradingSymbolRootConfiguration : IEntityTypeConfiguration<TradingSymbolRootEntity>
{
    public void Configure(EntityTypeBuilder<TradingSymbolRootEntity> builder)
    {
        builder.ToTable("tradingSymbolRoot").HasKey(s => s.Id);

        // No value generation is configured for this string key, so the caller supplies the root
        // as the id.
        builder.Property(s => s.Id)
            .HasColumnName("id")
            .HasMaxLength(SymbolRoot.MaxLength)
            .HasConversion(symbolRoot => symbolRoot.Value, symbolRoot => SymbolRoot.From(symbolRoot).Value)
            .IsRequired();

        builder.Property(s => s.Name)
            .HasColumnName("name")
            .HasMaxLength(30)
            .IsRequired();
    }
}
