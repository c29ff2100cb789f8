namespace StrategyCenter.Core.Domain.Entities.InternalOrders.Events;

/// <summary>
/// Raised for each transaction an executed internal order produces, with the position before and after it.
/// </summary>
public sealed record InternalOrderExecutedEvent(TransactionEntity TransactionEntity, Position PreviousPosition, Position CurrentPosition, OrderType OrderType) : DomainEvent;
