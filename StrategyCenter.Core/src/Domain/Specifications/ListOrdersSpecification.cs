using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain.Specifications;

public sealed class ListOrdersSpecification : Specification<OrderEntity>
{
    /// <summary>
    /// Specification to filter orders by various criteria.
    /// </summary>
    /// <param name="strategyId">Strategy identifier to filter by.</param>
    /// <param name="datetimeGte">Start datetime for filtering orders created on or after this time.</param>
    /// <param name="datetimeLte">End datetime for filtering orders created before or at this time.</param>
    /// <param name="symbol">Trading symbol to filter by.</param>
    /// <param name="status">Order status to filter by.</param>
    /// <param name="sortOrder">Sort direction by creation time ("desc" for descending, otherwise ascending).</param>
    public ListOrdersSpecification(StrategyId strategyId, DateTime datetimeGte, DateTime datetimeLte, Symbol symbol, OrderStatus status, string sortOrder)
    {
        Query
            .Where(o => o.StrategyId == strategyId);

        // Both bounds are inclusive, so an order created exactly at datetimeGte or datetimeLte is
        // returned; if datetimeGte is later than datetimeLte, no orders match.
        Query.Where(o => o.CreatedDatetime >= datetimeGte && o.CreatedDatetime <= datetimeLte);
        if (symbol != null)
            Query.Where(o => o.Symbol == symbol);

        if (status != null)
            Query.Where(o => o.Status == status);

        // Only the exact lowercase "desc" sorts newest first; "DESC", " desc" or any other value
        // falls back to ascending.
        if (!string.IsNullOrWhiteSpace(sortOrder) && sortOrder == "desc")
        {
            Query.OrderByDescending(o => o.CreatedDatetime);
        }
        else
        {
            Query.OrderBy(o => o.CreatedDatetime);
        }

        // Results are read-only snapshots; changes to the returned orders are not tracked for
        // saving.
        Query.AsNoTracking();
    }
}
