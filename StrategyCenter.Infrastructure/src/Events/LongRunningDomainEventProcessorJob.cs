/*
 * Runs in the background, draining the long-running event channel and publishing each event
 * through MediatR, with up to eight events handled at once.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace StrategyCenter.Infrastructure.Events;

internal sealed class LongRunningDomainEventProcessorJob : BackgroundService
{
    private readonly ILogger<DomainEventProcessorJob> logger;
    private readonly IServiceProvider serviceProvider;
    private readonly InMemoryDomainEventQueue eventQueue;

    public LongRunningDomainEventProcessorJob(ILogger<DomainEventProcessorJob> _logger, IServiceProvider _serviceProvider, InMemoryDomainEventQueue _eventQueue)
    {
        logger = _logger;
        serviceProvider = _serviceProvider;
        eventQueue = _eventQueue;
    }

    protected override async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        var parallelOptions = new ParallelOptions
        {
            MaxDegreeOfParallelism = 8,
            CancellationToken = cancellationToken
        };

        // ReadAllAsync keeps waiting for new events and ends only when the writer is completed or
        // cancellation is requested.
        await Parallel.ForEachAsync(eventQueue.LongRunningEventReader.ReadAllAsync(cancellationToken), parallelOptions, async (domainEvent, token) =>
        {
            try
            {
                // Each event gets its own DI scope, so scoped services are not shared between
                // concurrent handlers and are disposed after each event.
                using var scope = serviceProvider.CreateScope();
                await scope.ServiceProvider.GetRequiredService<IMediator>().Publish(domainEvent, token);
                logger.LogDebug("Processed long running domain event: {eventType}", domainEvent.GetType().Name);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so one bad event does not stop the loop from
                // processing the rest.
                logger.LogError(ex, "Failed to process long running domain event: {eventType}", domainEvent.GetType().Name);
            }
        });
    }
}
