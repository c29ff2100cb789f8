/*
 * Collects the domain events raised by tracked Aggregate entities, clears them from those
 * entities, then hands each event to the domain event bus in collected order. The events are
 * copied into a list before any entity is cleared, so publishing works from that copy.
 */
using SeldeVia.SharedKernel;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Common.Exceptions;
using StrategyCenter.Infrastructure.Persistence;

namespace StrategyCenter.Infrastructure.Events.Dispatchers;

#pragma warning disable CS9113 // 參數使用前未讀取。

internal sealed class InMemoryChannelDomainEventDispatcher(
    StrategyCenterDbContext _context,
    IServiceProvider _serviceProvider,
    IDomainEventBus _eventBus
) : IDomainEventDispatcher
{
    public async Task DispatchAndClearEventsAsync(CancellationToken cancellationToken)
    {
        var entities = _context.ChangeTracker
            .Entries<Aggregate>()
            .Where(x => x.Entity.DomainEvents.Any())
            .Select(x => x.Entity);
        
        var domainEvents= entities
            .SelectMany(x => x.DomainEvents)
            .ToList();
        
        // The entities query is deferred and runs again here; it must run before any
        // ClearDomainEvents call, because cleared entities would no longer pass the Where filter.
        entities.ToList().ForEach(entity => entity.ClearDomainEvents());
        
        foreach (var domainEvent in domainEvents)
        {
            await _eventBus.PublishAsync(domainEvent, cancellationToken);
        }
    }
}
#pragma warning restore CS9113 // 參數使用前未讀取。
