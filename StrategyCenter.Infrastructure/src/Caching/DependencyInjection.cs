/*
 * Registers the in-memory cache and the CacheService wrapper, both as singletons, so every
 * consumer shares one cache.
 */
using Microsoft.Extensions.DependencyInjection;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Infrastructure.Caching;

namespace StrategyCenter.Infrastructure.Caching;

public static class DependencyInjection
{
    public static IServiceCollection AddCaching(this IServiceCollection services)
    {
        services.AddMemoryCache();
        services.AddSingleton<ICacheService, CacheService>();

        return services;
    }
}
