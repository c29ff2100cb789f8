/*
 * Registers MarketDataProvider as the single shared IMarketDataProvider; it needs
 * IHttpClientFactory to be resolvable from the same container.
 */
using Microsoft.Extensions.DependencyInjection;
using StrategyCenter.Core.Abstractions;

namespace StrategyCenter.Infrastructure.MarketData;

public static class DependencyInjection
{
    public static IServiceCollection AddMarketDataProvider(this IServiceCollection services)
    {
        services.AddSingleton<IMarketDataProvider, MarketDataProvider>();
        return services;
    }
}
