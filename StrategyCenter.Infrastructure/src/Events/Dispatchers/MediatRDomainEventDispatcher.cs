/*
 * Follows the same dispatch flow as the channel-based dispatcher but publishes through MediatR's
 * IPublisher. Order-executed events from transactions are batched into one notification first.
 * Then each entity's events are published and cleared.
 */
using System.Collections.ObjectModel;
using SeldeVia.SharedKernel;
using MediatR;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.InternalOrders.Events;
using StrategyCenter.Core.Domain.Entities.Transactions.Events;

namespace StrategyCenter.Infrastructure.Events.Dispatchers;

public sealed class MediatRDomainEventDispatcher : IDomainEventDispatcher
{
    private readonly IPublisher _publisher;

    public MediatRDomainEventDispatcher(IPublisher publisher)
    {
        _publisher = publisher;
    }

    public async Task DispatchAndClearDomainEvents(IEnumerable<IEntity> entities)
    {
        var transactions = entities.OfType<TransactionEntity>();
        // Gathers the order-executed events before the loop below clears them from the entities.
        await DispatchNotifyInternalOrderExecutedDomainEvents(transactions);

        foreach (var entity in entities)
        {
            await DispatchAndClearDomainEvents(entity);
        }
    }

    public async Task DispatchAndClearDomainEvents(IEntity entity)
    {
        var domainEvents = entity.GetDomainEvents().ToArray();
        // Cleared before publishing, so if a handler throws, this entity's remaining events go
        // unpublished and are already gone from it.
        entity.ClearDomainEvents();

        foreach (var domainEvent in domainEvents)
        {
            // Each publish completes only after MediatR has run that event's notification
            // handlers, so events are handled in sequence.
            await _publisher.Publish(domainEvent);
        }
    }

    public async Task DispatchNotifyInternalOrderExecutedDomainEvents(IEnumerable<TransactionEntity> entities)
    {
        var internalOrderExecutedEvents = entities
            .SelectMany(e => e.GetDomainEvents())
            .OfType<InternalOrderExecutedEvent>();

        // One notification carries all order-executed events of the batch; none is sent when there
        // are no such events.
        if (internalOrderExecutedEvents.Any())
        {
            List<InternalOrderExecutedEvent> events = new List<InternalOrderExecutedEvent>();
            events.AddRange(internalOrderExecutedEvents);
            var notification = new TransactionNotificationEvent(new ReadOnlyCollection<InternalOrderExecutedEvent>(events));
            await _publisher.Publish(notification);
        }
    }
}
