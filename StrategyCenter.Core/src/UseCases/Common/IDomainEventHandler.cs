/*
 * Narrows MediatR's INotificationHandler to domain events and redeclares Handle with new, so
 * implementers see a domain-event parameter name.
 */
using SeldeVia.SharedKernel;
using MediatR;

namespace StrategyCenter.Core.UseCases.Common;

public interface IDomainEventHandler<TDomainEvent> : INotificationHandler<TDomainEvent>
    where TDomainEvent : IDomainEvent
{
    new Task Handle(TDomainEvent domainEvent, CancellationToken cancellationToken);
}
