/*
 * Registers the domain event pipeline: a shared queue and bus, a dispatcher per scope, and two
 * hosted background jobs.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Infrastructure.Events.Dispatchers;
using System.Threading.Channels;

namespace StrategyCenter.Infrastructure.Events;

public static class EventExtensions
{
    public static IServiceCollection AddDomainEvents(this IServiceCollection services)
    {
        // The queue must be a singleton so the bus, every scoped dispatcher and the hosted jobs
        // all see the same channels.
        services.AddSingleton<InMemoryDomainEventQueue>();
        services.AddSingleton<IDomainEventBus, DomainEventBus>();
        services.AddScoped<IDomainEventDispatcher, InMemoryChannelDomainEventDispatcher>();
        services.AddHostedService<DomainEventProcessorJob>();
        services.AddHostedService<LongRunningDomainEventProcessorJob>();
        return services;
    }
}
