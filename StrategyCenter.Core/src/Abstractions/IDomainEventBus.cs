/*
 * Publishes one domain event, constrained to IDomainEvent, asynchronously with optional
 * cancellation.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Abstractions;

public interface IDomainEventBus
{
    Task PublishAsync<TDomainEvent>(TDomainEvent domainEvent, CancellationToken cancellationToken = default)
        where TDomainEvent : IDomainEvent;
}
