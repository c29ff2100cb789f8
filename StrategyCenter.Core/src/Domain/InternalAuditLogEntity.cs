/*
 * Turns one change-tracker entry into an audit record before saving. It reads the entry's table,
 * maps its state to an operation type, and collects primary key values plus old and new column
 * values into dictionaries keyed by column name. Values the database will generate are still
 * temporary at capture time, so they are set aside and filled in by AddGeneratedValues once the
 * save has produced them. Single-value wrappers are unwrapped to their inner value throughout.
 */
using SeldeVia.SharedKernel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using StrategyCenter.Core.Domain.Audit;

namespace StrategyCenter.Core.Domain;

public sealed class InternalAuditLogEntity : AuditLogEntity
{
    public Dictionary<string, object> KeyValues { get; set; }
    public Dictionary<string, object> NewValues { get; set; }
    public Dictionary<string, object> OldValues { get; set; }
    public List<PropertyEntry> TemporaryProperties { get; set; } = new();

    public InternalAuditLogEntity(EntityEntry entityEntry)
    {
        KeyValues = new Dictionary<string, object>();
        NewValues = new Dictionary<string, object>();
        OldValues = new Dictionary<string, object>();
        // Falls back to the entity type name when the type maps to no table.
        TableName = entityEntry.Metadata.GetTableName() ?? entityEntry.Metadata.Name;

        if (entityEntry.Properties.Any(x => x.IsTemporary))
        {
            //容量配置是預估每個Entity有4個欄位會自動產生
            this.TemporaryProperties = new(4);
        }

        // Other states, such as Unchanged, leave Action unset.
        if (entityEntry.State is EntityState.Added)
        {
            Action = DataOperationType.Add;
        }
        else if (entityEntry.State is EntityState.Deleted)
        {
            Action = DataOperationType.Delete;
        }
        else if (entityEntry.State is EntityState.Modified)
        {
            Action = DataOperationType.Update;
        }

        foreach (var propertyEntry in entityEntry.Properties)
        {
            // Skips a property with no current value, unless the entry is modified and had a
            // non-null original, so a value cleared to null still counts as a change. A property
            // is also skipped when any configured filter returns false for it.
            if ((propertyEntry.CurrentValue is null && (entityEntry.State is not EntityState.Modified || propertyEntry.OriginalValue is null))
                || AuditConfig.Options.PropertyFilters.Any(f => !f(entityEntry, propertyEntry)))
            {
                continue;
            }

            // Temporary values, such as unsaved identity keys, are placeholders, so they are kept
            // for AddGeneratedValues instead of being logged now.
            if (propertyEntry.IsTemporary)
            {
                TemporaryProperties.Add(propertyEntry);
                continue;
            }

            var propertyName = propertyEntry.Metadata.GetColumnName();
            if (propertyEntry.Metadata.IsPrimaryKey())
            {
                KeyValues[propertyName] = HandleSingleValueObjectColumn(propertyEntry.CurrentValue);
            }

            switch (entityEntry.State)
            {
                case EntityState.Added:
                    NewValues[propertyName] = HandleSingleValueObjectColumn(propertyEntry.CurrentValue);
                    break;

                case EntityState.Deleted:
                    if (propertyEntry.OriginalValue is not null)
                    {
                        OldValues[propertyName] = HandleSingleValueObjectColumn(propertyEntry.OriginalValue);
                    }
                    break;

                // Only changed columns are logged. For example, an original of 5 and a current of
                // 5 is skipped, while a change from 5 to 7 records old 5 and new 7. A null
                // original logs only the new value.
                case EntityState.Modified:
                    if (propertyEntry.OriginalValue is null
                        || !propertyEntry.OriginalValue.Equals(propertyEntry.CurrentValue))
                    {
                        if (propertyEntry.OriginalValue is not null)
                        {
                            OldValues[propertyName] = HandleSingleValueObjectColumn(propertyEntry.OriginalValue);
                        }
                        NewValues[propertyName] = HandleSingleValueObjectColumn(propertyEntry.CurrentValue);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Records the values the save generated, such as identity keys, which were still temporary
    /// when the entry was captured.
    /// </summary>
    public void AddGeneratedValues()
    {
        foreach (var propertyEntry in TemporaryProperties)
        {
            // Generated key columns go to KeyValues and other generated columns go to NewValues.
            var values = propertyEntry.Metadata.IsPrimaryKey() ? KeyValues : NewValues;
            values[propertyEntry.Metadata.GetColumnName()] = HandleSingleValueObjectColumn(propertyEntry.CurrentValue!);
        }
    }

    /// <summary>
    /// Unwraps single-value objects over string, decimal, Guid, long or int to their inner value;
    /// any other value is returned as it is.
    /// </summary>
    private static object HandleSingleValueObjectColumn(object o)
    {
        return o switch
        {
            SingleValueObject<string> v => v.Value,
            SingleValueObject<decimal> v => v.Value,
            SingleValueObject<Guid> v => v.Value,
            SingleValueObject<long> v => v.Value,
            SingleValueObject<int> v => v.Value,
            _ => o
        };
    }
}
