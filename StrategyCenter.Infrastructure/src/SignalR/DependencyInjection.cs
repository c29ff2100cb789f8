/*
 * Registers the SignalR connection, the quote provider and the strategist notifier as singletons,
 * so all their consumers share one instance of each for the application's lifetime.
 */
using Microsoft.Extensions.DependencyInjection;
using StrategyCenter.Core.Abstractions;

namespace StrategyCenter.Infrastructure.SignalR;

public static class DependencyInjection
{
    public static IServiceCollection AddSignalRServices(this IServiceCollection services)
    {
        services.AddSingleton<ISignalRConnection, SignalRConnection>();
        services.AddSingleton<IQuoteProvider, QuoteProvider>();
        services.AddSingleton<IStrategistNotifier, StrategistNotifier>();
        return services;
    }
}
