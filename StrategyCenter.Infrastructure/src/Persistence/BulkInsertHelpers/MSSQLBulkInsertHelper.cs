/*
 * Bulk-loads entities into SQL Server with SqlBulkCopy on the DbContext's own connection.
 * BulkInsertAsync builds the DataTable, and CreateSqlBulkCopy maps each column to the same name on
 * both sides. Both steps use the GetDbProperties list, so every DataTable column has a matching
 * mapping.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System.Data;
using System.Data.Common;

namespace StrategyCenter.Infrastructure.Persistence.BulkInsertHelpers;

public static class MSSQLBulkInsertHelper
{
    public static async Task BulkInsertAsync<TEntity>(this DbContext dbContext, IEnumerable<TEntity> items) where TEntity : class
    {
        DbConnection conn = dbContext.Database.GetDbConnection();
        await BulkInsertUtils.EnsureConnectionOpenAsync(conn);
        DataTable dataTable = BulkInsertUtils.BuildDataTable(dbContext, dbContext.Set<TEntity>(), items);

        // The cast requires the SQL Server provider; any other connection type throws an
        // InvalidCastException.
        using (var bulkCopy = MSSQLBulkInsertHelper.CreateSqlBulkCopy<TEntity>((SqlConnection)conn, dbContext))
        {
            await bulkCopy.WriteToServerAsync(dataTable);
        }
    }

    // Configure SqlBulkCopy
    private static SqlBulkCopy CreateSqlBulkCopy<TEntity>(SqlConnection conn, DbContext dbContext) where TEntity : class
    {
        var bulkCopy = new SqlBulkCopy(conn);
        var entityType = dbContext.Set<TEntity>().EntityType;
        DbProperty[] columnMappings = BulkInsertUtils.GetDbProperties<TEntity>(dbContext, entityType);

        // Returns schema.table, or the bare table name when no schema is set.
        bulkCopy.DestinationTableName = entityType.GetSchemaQualifiedTableName();

        foreach (var mapping in columnMappings)
        {
            // Mapping by name rather than by position lets the destination table have extra or
            // reordered columns, such as skipped identity columns.
            bulkCopy.ColumnMappings.Add(mapping.ColumnName, mapping.ColumnName);
        }

        return bulkCopy;
    }
}
