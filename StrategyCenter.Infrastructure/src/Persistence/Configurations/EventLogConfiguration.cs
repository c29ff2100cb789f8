/*
 * Maps event-log entries to the "eventLog" table. The configuration is built with a DatabaseFacade
 * so that Configure can pick the GUID column type for the active provider, applying it to both the
 * id and request-id columns. Identifier and value-object properties are converted to their
 * underlying values and rebuilt through their From factories. The level and name columns use the
 * shared enumeration-name conversion. The three text columns are required and have fixed length
 * limits.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;

namespace StrategyCenter.Infrastructure.Persistence.Configurations;

internal sealed class EventLogConfiguration : IEntityTypeConfiguration<EventLogEntity>
{
    /// <summary>
    /// The only state kept; Configure reads it to detect which provider is in use.
    /// </summary>
    private readonly DatabaseFacade _database;

    public EventLogConfiguration(DatabaseFacade database)
    {
        _database = database;
    }

    /// <summary>
    /// On SQL Server the GUID columns become "uniqueidentifier", and on any other provider "uuid".
    /// The same local value is used for both the id and request-id columns.
    /// </summary>
    public void Configure(EntityTypeBuilder<EventLogEntity> builder)
    {
        // https://learn.microsoft.com/en-us/dotnet/api/system.data.sqlclient.sqldbtype.uniqueidentifier
        // https://www.npgsql.org/doc/types/basic.html
        var uuidColumnTypeName = _database.IsSqlServer() ? "uniqueidentifier" : "uuid";

        builder.ToTable("eventLog").HasKey(log => log.Id);

        // Unlike the rule tables, this key is a single generated-style identifier. EventLogId.From
        // is used directly, without .Value, when reading back.
        builder.Property(log => log.Id)
            .HasColumnName("id")
            .HasColumnType(uuidColumnTypeName)
            .HasConversion(
                id => id.Value,
                id => EventLogId.From(id)
            )
            .IsRequired();

        builder.Property(log => log.Datetime)
            .HasColumnName("datetime")
            .IsRequired();

        // The account is limited to UserAccount.MaxLength and rebuilt through From(...).Value.
        builder.Property(log => log.UserAccount)
            .HasColumnName("userAccount")
            .HasMaxLength(UserAccount.MaxLength)
            .HasConversion(
                    account => account.Value,
                    account => UserAccount.From(account).Value)
            .IsRequired();

        // IpAddress.From's result is assigned directly, in contrast to the .Value unwrapping used
        // for UserAccount.
        builder.Property(log => log.IpAddress)
            .HasColumnName("ipAddress")
            .HasMaxLength(IpAddress.MaxLength)
            .HasConversion(
                    ip => ip.Value,
                    ip => IpAddress.From(ip))
            .IsRequired();

        // This uses the same enumeration-name conversion that Currency uses in the instrument
        // mapping.
        builder.Property(log => log.EventLevel)
            .HasColumnName("eventLevel")
            .HasEnumerationNameConversion()
            .IsRequired();

        builder.Property(log => log.EventName)
            .HasColumnName("eventName")
            .HasEnumerationNameConversion()
            .IsRequired();

        // The request id shares the provider-specific GUID column type chosen above.
        builder.Property(log => log.RequestId)
            .HasColumnName("requestId")
            .HasColumnType(uuidColumnTypeName)
            .HasConversion(
                    id => id.Value,
                    id => RequestId.From(id))
            .IsRequired();

        // Source, data and description are required and capped at 64, 300 and 500 characters.
        builder.Property(log => log.Source)
            .HasColumnName("source")
            .HasMaxLength(64)
            .IsRequired();

        builder.Property(log => log.Data)
            .HasColumnName("data")
            .HasMaxLength(300)
            .IsRequired();

        builder.Property(log => log.Description)
            .HasColumnName("description")
            .HasMaxLength(500)
            .IsRequired();
    }
}
