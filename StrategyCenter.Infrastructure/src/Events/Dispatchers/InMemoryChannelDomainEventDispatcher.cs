/*
 * Publishes entities' domain events to IDomainEventBus and clears them from the entities. For a
 * batch, every InternalOrderExecutedEvent raised by the transactions is first gathered into one
 * TransactionNotificationEvent. Each entity's events are then published one by one. As a result,
 * those order events go out both inside the batch notification and individually.
 */
using System.Collections.ObjectModel;
using SeldeVia.SharedKernel;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.InternalOrders.Events;
using StrategyCenter.Core.Domain.Entities.Transactions.Events;

namespace StrategyCenter.Infrastructure.Events.Dispatchers;

internal sealed class InMemoryChannelDomainEventDispatcher : IDomainEventDispatcher
{
    private readonly IDomainEventBus _eventBus;

    public InMemoryChannelDomainEventDispatcher(IDomainEventBus _eventBus)
    {
        this._eventBus = _eventBus;
    }

    [AllowAnonymous]
    public async Task DispatchAndClearDomainEvents(IEnumerable<IEntity> entities)
    {
        var transactions = entities.OfType<TransactionEntity>();
        // Must run before the loop below, because the loop clears the events this notification is
        // built from.
        await DispatchNotifyInternalOrderExecutedDomainEvents(transactions);

        foreach (var entity in entities)
        {
            await DispatchAndClearDomainEvents(entity);
        }
    }

    [AllowAnonymous]
    public async Task DispatchAndClearDomainEvents(IEntity entity)
    {
        // The events are copied first so the loop publishes a fixed set after the entity's list is
        // cleared.
        var domainEvents = entity.GetDomainEvents().ToArray();
        entity.ClearDomainEvents();

        foreach (var domainEvent in domainEvents)
        {
            // Events are awaited in order. An exception stops the rest, which have already been
            // cleared from the entity.
            await _eventBus.PublishAsync(domainEvent).ConfigureAwait(false);
        }
    }

    [AllowAnonymous]
    public async Task DispatchNotifyInternalOrderExecutedDomainEvents(IEnumerable<TransactionEntity> entities)
    {
        // The events are read without being cleared. This lazy query is enumerated once by Any and
        // again by AddRange.
        var internalOrderExecutedEvents = entities
            .SelectMany(e => e.GetDomainEvents())
            .OfType<InternalOrderExecutedEvent>();

        // Nothing is published when no transaction raised such an event.
        if (internalOrderExecutedEvents.Any())
        {
            List<InternalOrderExecutedEvent> events = new List<InternalOrderExecutedEvent>();
            events.AddRange(internalOrderExecutedEvents);
            var notification = new TransactionNotificationEvent(new ReadOnlyCollection<InternalOrderExecutedEvent>(events));
            await _eventBus.PublishAsync(notification).ConfigureAwait(false);
        }
    }
}
