namespace StrategyCenter.Core.Domain.Entities.AuditLogs.Specifications;

/// <summary>
/// Lists audit rows written inside [datetimeGte, datetimeLte]; a null action or blank table name is
/// not applied.
/// </summary>
public sealed class ListAuditLogsSpecification : Specification<AuditLogEntity>
{
    public ListAuditLogsSpecification(DataOperationType? action, string? tableName, DateTime datetimeGte, DateTime datetimeLte, string? sortOrder)
    {
        Query.Where(a => a.Datetime >= datetimeGte && a.Datetime <= datetimeLte);

        if (action != null)
            Query.Where(a => a.Action == action);

        if (!string.IsNullOrWhiteSpace(tableName))
            Query.Where(a => a.TableName == tableName);

        // Only the exact lowercase "desc" sorts newest first.
        if (sortOrder == "desc")
            Query.OrderByDescending(a => a.Datetime);
        else
            Query.OrderBy(a => a.Datetime);

        Query.AsNoTracking();
    }
}
