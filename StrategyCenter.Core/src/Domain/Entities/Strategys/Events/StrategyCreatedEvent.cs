namespace StrategyCenter.Core.Domain.Entities.Strategys.Events;

/// <summary>
/// Raised when a strategy is created; its handler builds the strategy's performance overviews.
/// </summary>
public sealed record StrategyCreatedEvent(StrategyEntity Strategy) : DomainEvent;
