namespace StrategyCenter.Core.Domain.Entities.Orders.Specifications;

/// <summary>
/// Orders still waiting to be matched, oldest first. Tracked, because the job sets their status.
/// </summary>
public sealed class ListPendingOrdersSpecification : Specification<OrderEntity>
{
    public ListPendingOrdersSpecification()
    {
        var pending = OrderStatus.Pending;
        Query.Where(o => o.Status == pending)
            .OrderBy(o => o.CreatedDatetime);
    }
}
