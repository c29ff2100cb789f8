/*
 * Turns entities into a DataTable whose columns follow the EF Core model, for bulk loading.
 * GetDbProperties walks the entity's public readable properties, skips navigations, flattens owned
 * types into their own columns and drops store-generated values. It produces DbProperty
 * descriptors that hold a column name, a value getter and an optional converter. BuildDataTable
 * uses the same descriptors for the column layout and for every row, so names and order match any
 * mapping a caller builds from GetDbProperties.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace StrategyCenter.Infrastructure.Persistence.BulkInsertHelpers;

public static class BulkInsertUtils
{
    // Ensure the connection is open
    public static async Task EnsureConnectionOpenAsync(DbConnection conn)
    {
        // The connection is opened only when needed and is never closed here, so a connection the
        // DbContext already opened stays usable afterwards.
        if (conn.State != ConnectionState.Open)
        {
            await conn.OpenAsync();
        }
    }

    // Build the DataTable
    public static DataTable BuildDataTable<TEntity>(
        DbContext dbContext,
        DbSet<TEntity> dbSet,
        IEnumerable<TEntity> items) where TEntity : class
    {
        IEntityType entityType = dbSet.EntityType;
        DbProperty[] properties = BulkInsertUtils.GetDbProperties<TEntity>(dbContext, entityType);

        DataTable dataTable = new DataTable();

        foreach (DbProperty property in properties)
        {
            // A converter's provider type takes precedence over the CLR type, so an enum stored as
            // a string gets a string column.
            Type columnType = property.ValueConverter?.ProviderClrType ?? property.PropertyType;
            bool isNullable = Nullable.GetUnderlyingType(columnType) != null;
            // DataTable columns cannot hold Nullable<T>, so the underlying type is used; every
            // column accepts DBNull instead.
            dataTable.Columns.Add(property.ColumnName, isNullable ? Nullable.GetUnderlyingType(columnType)! : columnType)
                .AllowDBNull = true;
        }

        foreach (TEntity item in items)
        {
            DataRow row = dataTable.NewRow();
            foreach (var property in properties)
            {
                var value = property.GetValueFunc(item);
                // A null result from the converter, or a null value with no converter, is stored
                // as DBNull.Value.
                row[property.ColumnName] = property.ValueConverter?.ConvertToProvider(value) ?? (value ?? DBNull.Value);
            }
            dataTable.Rows.Add(row);
        }

        return dataTable;
    }

    // Retrieve mapped and owned properties
    public static DbProperty[] GetDbProperties<TEntity>(DbContext dbContext, IEntityType entityType) where TEntity : class
    {
        // Only public CLR properties are considered, so shadow properties never become columns.
        IEnumerable<PropertyInfo> propertyInfos = typeof(TEntity)
            .GetProperties()
            .Where(p => !BulkInsertUtils.IsNavigationProperty(entityType, p) && p.CanRead);

        var dbPropertyList = new List<DbProperty>();

        foreach (var propInfo in propertyInfos)
        {
            if (BulkInsertUtils.IsOwnedProperty(entityType, propInfo))
            {
                dbPropertyList.AddRange(BulkInsertUtils.GetOwnedTypeProperties(dbContext, entityType, propInfo));
            }
            else
            {
                IProperty? property = entityType.FindProperty(propInfo.Name);
                // Public properties that are not mapped in the model are skipped.
                if (property == null) continue;

                // Store-generated values are left to the database unless a default value is
                // configured or the type is Guid. For example, an int identity key is omitted,
                // while a Guid key is still written.
                if ((property.ValueGenerated == ValueGenerated.OnAdd ||
                     property.ValueGenerated == ValueGenerated.OnAddOrUpdate) &&
                    property.FindAnnotation("Relational:DefaultValue") == null &&
                    property.FindAnnotation("Relational:DefaultValueSql") == null &&
                    property.ClrType != typeof(Guid) &&
                    property.ClrType != typeof(Guid?))
                {
                    continue;
                }

                dbPropertyList.Add(new DbProperty
                {
                    ColumnName = property.GetColumnName(StoreObjectIdentifier.SqlQuery(entityType))
                        ?? propInfo.Name,
                    GetValueFunc = propInfo.GetValue,
                    PropertyType = propInfo.PropertyType,
                    ValueConverter = BulkInsertUtils.ResolveValueConverter(property)
                });
            }
        }

        return dbPropertyList.ToArray();
    }

    // Handle owned type properties
    private static IEnumerable<DbProperty> GetOwnedTypeProperties(DbContext context, IEntityType entityType, PropertyInfo propInfo)
    {
        // Looks up the owned type by its defining navigation on the owner first, then as a
        // standalone type.
        var ownedEntityType = context.Model.FindEntityType(propInfo.PropertyType, propInfo.Name, entityType)
            ?? context.Model.FindEntityType(propInfo.PropertyType);

        if (ownedEntityType == null)
            yield break;

        // Columns are resolved against the owned type's table, so an owned type sharing its
        // owner's table yields names like Address_City.
        var storeObject = StoreObjectIdentifier.Table(ownedEntityType.GetTableName()!);
        foreach (var subProp in propInfo.PropertyType.GetProperties().Where(p => p.CanRead))
        {
            var subPropertyMapping = ownedEntityType!.FindProperty(subProp.Name);
            if (subPropertyMapping == null) continue;
            var columnName = subPropertyMapping.FindColumn(storeObject)?.Name;
            // The getter reads the owned object from the owner first; when it is null, every
            // sub-column of that owned type gets null.
            yield return new DbProperty
            {
                ColumnName = columnName!,
                GetValueFunc = obj => propInfo.GetValue(obj) is { } ownedValue
                    ? subProp.GetValue(ownedValue)
                    : null,
                PropertyType = subProp.PropertyType,
                ValueConverter = BulkInsertUtils.ResolveValueConverter(subPropertyMapping)
            };
        }
    }

    // Helper to resolve value converter
    private static ValueConverter? ResolveValueConverter(IProperty property)
    {
        // When the property has no configured converter, a RuntimeProperty's type mapping can
        // still supply one from the provider; other property kinds return null.
        var converter = property.GetValueConverter();
        if (converter is null)
        {
            if (property is RuntimeProperty runtimeProperty)
            {
                converter = runtimeProperty.TypeMapping.Converter;
            }
            else
            {
                return null;
            }
        }

        return converter;
    }

    // Helper methods
    private static bool IsOwnedProperty(IEntityType entityType, PropertyInfo propInfo)
    {
        // A property counts as owned when its CLR type is registered in the model as an owned
        // entity type.
        var ownedEntityType = entityType.Model.FindEntityType(propInfo.PropertyType);
        return ownedEntityType?.IsOwned() == true;
    }

    private static bool IsNavigationProperty(IEntityType entityType, PropertyInfo propInfo)
    {
        return entityType.FindNavigation(propInfo) != null;
    }
}

/// <summary>
/// Describes one target column: its name, how to read its value from an entity (through the owner
/// for owned sub-properties), its CLR type and an optional converter to the provider type.
/// </summary>
public record DbProperty
{
    public ValueConverter? ValueConverter { get; set; }
    public required string ColumnName { get; set; }
    /// <summary>
    /// Initialized as null!, so it must be assigned before BuildDataTable calls it.
    /// </summary>
    public Func<object?, object?> GetValueFunc { get; set; } = null!;
    public required Type PropertyType { get; set; }
}
