/*
 * Registers SignalNotifier as the scoped ISignalNotifier, so each dependency-injection scope gets
 * its own instance.
 */
using Microsoft.Extensions.DependencyInjection;
using StrategyCenter.Core.Abstractions;

namespace StrategyCenter.Infrastructure.TradingSignal;

public static class DependencyInjection
{
    public static IServiceCollection AddSignalNotifier(this IServiceCollection services)
    {
        services.AddScoped<ISignalNotifier, SignalNotifier>();
        return services;
    }
}
