namespace StrategyCenter.Core.Domain.Entities.EventLogs.Event;

/// <summary>
/// Published by the jobs to store an event log.
/// </summary>
public sealed record CreateLogEvent(EventLogEntity EventLogEntity) : DomainEvent;
