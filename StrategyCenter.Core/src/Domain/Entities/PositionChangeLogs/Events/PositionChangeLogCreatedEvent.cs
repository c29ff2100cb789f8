namespace StrategyCenter.Core.Domain.Entities.PositionChangeLogs.Events;

/// <summary>
/// Raised when a position change is logged; its handler pushes it to the strategist's quote screen.
/// </summary>
public sealed record PositionChangeLogCreatedEvent(PositionChangeLogEntity PositionChangeLogEntity) : DomainEvent;
