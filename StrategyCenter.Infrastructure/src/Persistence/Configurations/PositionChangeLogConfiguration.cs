/*
 * Maps position change logs onto the positionChangeLog table, picking the GUID column type from
 * the active database provider. Each log links to the previous log for its strategy and symbol,
 * and value objects are stored as their raw values.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Infrastructure.Persistence.Configurations;

internal sealed class PositionChangeLogConfiguration : IEntityTypeConfiguration<PositionChangeLogEntity>
{
    private readonly DatabaseFacade _database;

    /// <summary>
    /// The database facade is taken at construction so that Configure can ask which provider is
    /// active. The configuration therefore has to be created with the context's database.
    /// </summary>
    public PositionChangeLogConfiguration(DatabaseFacade database)
    {
        _database = database;
    }

    public void Configure(EntityTypeBuilder<PositionChangeLogEntity> builder)
    {
        // IsSqlServer selects uniqueidentifier; any other provider gets uuid, which only suits
        // providers that have that type.
        var uuidColumnTypeName = _database.IsSqlServer() ? "uniqueidentifier" : "uuid";
        builder.ToTable("positionChangeLog")
            .HasKey(log => log.Id);

        // The unique index lets each log be the predecessor of at most one later log per strategy
        // and symbol, so the chain cannot branch. A second log that names the same previous log
        // fails on save.
        builder.HasIndex(log => new { log.PreviousLogId, log.StrategyId, log.Symbol })
            .IsUnique();

        builder.Property(log => log.Id)
            .HasColumnName("id")
            .HasColumnType(uuidColumnTypeName)
            .HasConversion<Guid>(
                id => id.Value,
                id => PositionChangeLogId.From(id)
            )
            .IsRequired();

        // PreviousLogId is required, so even the first log of a chain needs some id value here.
        builder.Property(log => log.PreviousLogId)
            .HasColumnName("previousLogId")
            .HasColumnType(uuidColumnTypeName)
            .HasConversion<Guid>(
                id => id.Value,
                id => PositionChangeLogId.From(id)
            )
            .IsRequired();
        
        builder.Property(log => log.StrategyId)
            .HasColumnName("strategyId")
            .HasConversion(
                id => id.Value,
                id => StrategyId.From(id)
            )
            .IsRequired();
        
        // Column width comes from Symbol.MaxLength, so the schema and the domain limit share one
        // constant.
        builder.Property(log => log.Symbol)
            .HasColumnName("symbol")
            .HasMaxLength(Symbol.MaxLength)
            .HasConversion(
                symbol => symbol.Value,
                symbol => Symbol.From(symbol).Value
            )
            .IsRequired();
        
        builder.Property(log => log.PreviousPosition)
            .HasColumnName("previousPosition")
            .HasConversion(
                position => position.Value,
                position => Position.From(position)
            )
            .IsRequired();
        
        builder.Property(log => log.CurrentPosition)
            .HasColumnName("currentPosition")
            .HasConversion(
                position => position.Value,
                position => Position.From(position)
            )
            .IsRequired();
        
        builder.Property(log => log.Price)
            .HasColumnName("price")
            .HasColumnType("decimal(15, 7)")
            .IsRequired();
        
        // When an insert carries false, EF leaves the value to this default, which is also false,
        // so the stored result is the same.
        builder.Property(log => log.Archived)
            .HasColumnName("archived")
            .HasDefaultValue(false)
            .IsRequired();
        
        builder.Property(log => log.Datetime)
            .HasColumnName("datetime")
            .IsRequired();

        builder.HasOne(log => log.Strategy)
            .WithMany(s => s.PositionChangeLogs)
            .HasForeignKey(log => log.StrategyId)
            .OnDelete(DeleteBehavior.Cascade);
    }
}
