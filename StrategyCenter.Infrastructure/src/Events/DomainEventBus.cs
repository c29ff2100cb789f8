/*
 * Routes published domain events onto in-memory channels and drains the regular channel in a
 * background service. DomainEventBus writes InternalOrderExecutedEvent to the long-running writer
 * and all other events to the regular writer. DomainEventProcessorJob reads the regular channel
 * and publishes each event through MediatR inside a fresh DI scope. Both classes get the same
 * InMemoryDomainEventQueue instance from the container.
 */
using SeldeVia.SharedKernel;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Entities.InternalOrders.Events;
using System.Threading.Channels;

namespace StrategyCenter.Infrastructure.Events;

internal sealed class DomainEventBus : IDomainEventBus
{
    InMemoryDomainEventQueue eventQueue;

    public DomainEventBus(InMemoryDomainEventQueue _eventQueue) {
        eventQueue = _eventQueue;
    }

    public async Task PublishAsync<TDomainEvent>(TDomainEvent domainEvent, CancellationToken cancellationToken = default)
        where TDomainEvent : IDomainEvent
    {
        // This is an is-check, so subtypes of InternalOrderExecutedEvent also take the
        // long-running writer.
        if (domainEvent is InternalOrderExecutedEvent)
            await eventQueue.LongRunningEventWriter.WriteAsync(domainEvent, cancellationToken);
        else await eventQueue.EventWriter.WriteAsync(domainEvent, cancellationToken);
    }
}

internal sealed class DomainEventProcessorJob : BackgroundService
{
    ILogger<DomainEventProcessorJob> logger;
    IServiceProvider serviceProvider;
    InMemoryDomainEventQueue eventQueue;

    public DomainEventProcessorJob(
        ILogger<DomainEventProcessorJob> _logger,
        IServiceProvider _serviceProvider,
        InMemoryDomainEventQueue _eventQueue
    ) {
        logger = _logger;
        serviceProvider = _serviceProvider;
        eventQueue = _eventQueue;
    }

    protected override async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        // ReadAllAsync yields events until the channel completes or the host's stopping token is
        // cancelled, so this loop handles one event at a time.
        await foreach (var domainEvent in eventQueue.EventReader.ReadAllAsync(cancellationToken))
        {
            try{
                // A new scope per event gives that event's handlers their own scoped services,
                // which are disposed once the event is handled.
                using var scope = serviceProvider.CreateScope();

                var mediator = scope.ServiceProvider.GetRequiredService<IMediator>();
                await mediator.Publish(domainEvent, cancellationToken);
                logger.LogDebug("Processed domain event: {eventType}", domainEvent.GetType().Name);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed so one failing handler does not end the
                // loop; the failed event is not retried.
                logger.LogError(ex, "Failed to process domain event: {eventType}",
                    domainEvent.GetType().Name);
            }
        }
    }
}
