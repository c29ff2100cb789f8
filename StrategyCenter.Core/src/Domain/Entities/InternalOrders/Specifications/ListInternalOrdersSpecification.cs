using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain.Entities.InternalOrders.Specifications;

/// <summary>
/// Lists one strategy's internal orders created inside [datetimeGte, datetimeLte]; a null symbol or
/// status is not applied.
/// </summary>
public sealed class ListInternalOrdersSpecification : Specification<InternalOrderEntity>
{
    public ListInternalOrdersSpecification(StrategyId strategyId, DateTime datetimeGte, DateTime datetimeLte, Symbol? symbol, OrderStatus? status, string? sortOrder)
    {
        Query.Where(o => o.StrategyId == strategyId);
        Query.Where(o => o.CreatedDatetime >= datetimeGte && o.CreatedDatetime <= datetimeLte);

        if (symbol != null)
            Query.Where(o => o.Symbol == symbol);

        if (status != null)
            Query.Where(o => o.Status == status);

        // Only the exact lowercase "desc" sorts newest first.
        if (sortOrder == "desc")
            Query.OrderByDescending(o => o.CreatedDatetime);
        else
            Query.OrderBy(o => o.CreatedDatetime);

        Query.AsNoTracking();
    }
}
