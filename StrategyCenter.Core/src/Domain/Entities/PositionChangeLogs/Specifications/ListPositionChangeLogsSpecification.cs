using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain.Entities.PositionChangeLogs.Specifications;

/// <summary>
/// Lists one strategy's position change logs inside [datetimeGte, datetimeLte]; a null symbol is not
/// applied.
/// </summary>
public sealed class ListPositionChangeLogsSpecification : Specification<PositionChangeLogEntity>
{
    public ListPositionChangeLogsSpecification(StrategyId strategyId, Symbol? symbol, DateTime datetimeGte, DateTime datetimeLte, string? sortOrder)
    {
        Query.Where(p => p.StrategyId == strategyId && p.Datetime >= datetimeGte && p.Datetime <= datetimeLte);

        if (symbol != null)
            Query.Where(p => p.Symbol == symbol);

        // Only the exact lowercase "desc" sorts newest first.
        if (sortOrder == "desc")
            Query.OrderByDescending(p => p.Datetime);
        else
            Query.OrderBy(p => p.Datetime);

        Query.AsNoTracking();
    }
}
