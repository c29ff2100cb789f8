/*
 * Maps the internal order entity onto the internalOrder table. Each strongly typed id and value
 * object is turned into its primitive column value on write and rebuilt on read. Bs, PositionType,
 * TimeInForce, Status and OrderType all go through HasEnumerationNameConversion. The order is tied
 * to its owning strategy by a cascading foreign key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Infrastructure.Persistence.Configurations
{
    internal sealed class InternalOrderConfiguration : IEntityTypeConfiguration<InternalOrderEntity>
    {
        public void Configure(EntityTypeBuilder<InternalOrderEntity> builder)
        {
            // 表名與主鍵
            builder.ToTable("internalOrder");
            builder.HasKey(o => o.Id);

            // 屬性映射：依 DB 快照欄位名
            builder.Property(o => o.Id)
                .HasColumnName("id")
                .HasConversion(id => id.Value, v => InternalOrderId.From(v))
                .ValueGeneratedOnAdd()
                .IsRequired();

            // StrategyId is also the foreign key of the relation configured below. That relation
            // cascades, so deleting a strategy deletes its internal orders.
            builder.Property(o => o.StrategyId)
                .HasColumnName("strategyId")
                .HasConversion(id => id.Value, v => StrategyId.From(v))
                .IsRequired();

            builder.Property(o => o.Symbol)
                .HasColumnName("symbol")
                .HasConversion(symbol => symbol.Value, symbol => Symbol.From(symbol).Value)
                .HasMaxLength(Symbol.MaxLength)
                .IsRequired();

            builder.Property(o => o.Price)
                .HasColumnName("price")
                .HasColumnType("decimal(15,7)")
                .IsRequired();

            builder.Property(o => o.CreatedDatetime)
                .HasColumnName("createdDatetime")
                .IsRequired();

            builder.Property(o => o.DealedDatetime)
                .HasColumnName("dealedDatetime")
                .IsRequired(false);

            builder.Property(o => o.Qty)
                .HasColumnName("qty")
                .IsRequired();

            builder.Property(o => o.Bs)
                .HasColumnName("bs")
                .HasEnumerationNameConversion()
                .IsRequired();

            builder.Property(o => o.PositionType)
                .HasColumnName("positionType")
                .HasEnumerationNameConversion()
                .IsRequired();

            builder.Property(o => o.TimeInForce)
                .HasColumnName("timeInForce")
                .HasEnumerationNameConversion()
                .IsRequired();

            builder.Property(o => o.Status)
                .HasColumnName("status")
                .HasEnumerationNameConversion()
                .IsRequired(false);

            builder.Property(o => o.OrderType)
                .HasColumnName("orderType")
                .HasEnumerationNameConversion()
                .IsRequired();

            // 關聯
            builder.HasOne(o => o.Strategy)
                .WithMany(s => s.InternalOrders)
                .HasForeignKey(o => o.StrategyId)
                .OnDelete(DeleteBehavior.Cascade);
        }
    }
}
