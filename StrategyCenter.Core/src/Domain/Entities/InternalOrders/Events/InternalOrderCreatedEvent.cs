namespace StrategyCenter.Core.Domain.Entities.InternalOrders.Events;

/// <summary>
/// Raised when a position change creates an internal order; its handler executes it into transactions.
/// </summary>
public sealed record InternalOrderCreatedEvent(InternalOrderEntity InternalOrderEntity) : DomainEvent;
