namespace StrategyCenter.Core.Domain.Entities.EventLogs.Specifications;

/// <summary>
/// Lists event logs written inside [datetimeGte, datetimeLte]; null filters are not applied. The
/// keyword matches the source, the data or the description.
/// </summary>
public sealed class ListEventLogsSpecification : Specification<EventLogEntity>
{
    public ListEventLogsSpecification(EventName? eventName, EventLevel? eventLevel, string? keyword, UserAccount? account, DateTime datetimeGte, DateTime datetimeLte, string? sortOrder)
    {
        Query.Where(e => e.Datetime >= datetimeGte && e.Datetime <= datetimeLte);

        if (eventName != null)
            Query.Where(e => e.EventName == eventName);

        if (eventLevel != null)
            Query.Where(e => e.EventLevel == eventLevel);

        if (account != null)
            Query.Where(e => e.UserAccount == account);

        if (!string.IsNullOrWhiteSpace(keyword))
            Query.Where(e => e.Source.Contains(keyword) || e.Data.Contains(keyword) || e.Description.Contains(keyword));

        // Only the exact lowercase "desc" sorts newest first.
        if (sortOrder == "desc")
            Query.OrderByDescending(e => e.Datetime);
        else
            Query.OrderBy(e => e.Datetime);

        Query.AsNoTracking();
    }
}
