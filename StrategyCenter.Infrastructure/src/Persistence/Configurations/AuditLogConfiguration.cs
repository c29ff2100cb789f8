/*
 * Maps the audit log entity onto the "auditLog" table, sets column names, lengths and required
 * flags, and picks the GUID column type from the provider in use. The strongly typed id is stored
 * as its underlying value and rebuilt on read. It takes the DatabaseFacade because that provider
 * check has to happen while the model is built.
 */
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace StrategyCenter.Infrastructure.Persistence.Configurations;

internal sealed class AuditLogConfiguration : IEntityTypeConfiguration<AuditLogEntity>
{
    /// <summary>
    /// Kept so that Configure can ask which database provider the context is using.
    /// </summary>
    private readonly DatabaseFacade _database;

    public AuditLogConfiguration(DatabaseFacade database)
    {
        _database = database;
    }

    public void Configure(EntityTypeBuilder<AuditLogEntity> builder)
    {
        // SQL Server gets "uniqueidentifier"; every other provider, PostgreSQL included, gets
        // "uuid".
        var uuidColumnTypeName = _database.IsSqlServer() ? "uniqueidentifier" : "uuid";
        builder.ToTable("auditLog").HasKey(log => log.Id);
        // Writes store id.Value, and reads turn the column value back into an id through
        // AuditLogId.From.
        builder.Property(log => log.Id).HasColumnName("id").HasColumnType(uuidColumnTypeName)
            .HasConversion(id => id.Value, id => AuditLogId.From(id)).IsRequired();
        builder.Property(log => log.Datetime).HasColumnName("datetime").IsRequired();
        builder.Property(log => log.Action).HasColumnName("action").HasEnumerationNameConversion().IsRequired();
        builder.Property(log => log.TableName).HasColumnName("tableName").HasMaxLength(64).IsRequired();
        // SqlDbContext fills this column with the JSON of the entry's key values, so a composite
        // key's JSON must fit within 300 characters.
        builder.Property(log => log.RecordId).HasColumnName("recordId").HasMaxLength(300).IsRequired();
        builder.Property(log => log.OldValue).HasColumnName("oldValue").IsRequired();
        builder.Property(log => log.NewValue).HasColumnName("newValue").IsRequired();
    }
}
