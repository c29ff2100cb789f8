/*
 * Maps market hours onto the marketHours table, keyed by their name. The whole list of trading
 * sessions is stored as one JSON text column, using serializer options shared by both directions.
 * A value comparer tells EF Core change tracking how to compare, hash and snapshot that list.
 * Instruments point at market hours through this name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.Instruments;

namespace StrategyCenter.Infrastructure.Persistence.Configurations
{

    internal sealed class MarketHoursConfiguration : IEntityTypeConfiguration<MarketHoursEntity>
    {
        private readonly JsonSerializerOptions options = new()
        {
            PropertyNameCaseInsensitive = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, // 解決中文顯示問題
            WriteIndented = false // Database 儲存則不需要縮排
        };

        public void Configure(EntityTypeBuilder<MarketHoursEntity> builder)
        {
            // 對應到資料表 marketHours
            builder.ToTable("marketHours");

            builder.HasKey(mh => mh.Id);

            // Instruments store this name as MarketHoursName. The relation below uses Restrict, so
            // a market hours row cannot be deleted while any instrument still references it.
            builder.Property(mh => mh.Id)
                .HasColumnName("name")
                .HasConversion(name => name.Value, name => MarketHoursName.From(name).Value)
                .HasMaxLength(MarketHoursName.MaxLength)
                .IsRequired();

            builder.Property(mh => mh.Timezone)
                .HasColumnName("timezone")
                .HasConversion(timezone => timezone.Value, timezone => Timezone.From(timezone).Value)
                .HasMaxLength(50)
                .IsRequired();

            builder.Property(mh => mh.TradingSessions)
                .HasColumnName("tradingSessions")
                .HasConversion<string>(
                    v => JsonSerializer.Serialize(v, options),
                    v => JsonSerializer.Deserialize<IReadOnlyList<TradingSession>>(v, options)!)
                .Metadata.SetValueComparer(new ValueComparer<IReadOnlyList<TradingSession>>(
                    (obj, otherObj) => obj.SequenceEqual(otherObj),
                    obj => obj.GetHashCode(),
                    obj => obj));

            // 導覽屬性：一個 marketHours 對應到多個 instrument
            builder.HasMany(mh => mh.Instruments)
                .WithOne(inst => inst.MarketHours)
                .HasForeignKey(inst => inst.MarketHoursName)
                .OnDelete(DeleteBehavior.Restrict);
        }
    }
}
