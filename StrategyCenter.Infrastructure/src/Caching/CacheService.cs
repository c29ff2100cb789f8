/*
 * Wraps IMemoryCache with a typed read, a write that defaults to a five-minute absolute expiry,
 * and key removal.
 */
using Microsoft.Extensions.Caching.Memory;
using StrategyCenter.Core.Abstractions;

namespace StrategyCenter.Infrastructure.Caching;

public sealed class CacheService : ICacheService
{
    private static readonly TimeSpan DefaultCacheDuration = TimeSpan.FromMinutes(5);
    private IMemoryCache memoryCache;

    public CacheService(IMemoryCache _memoryCache)
    {
        memoryCache = _memoryCache;
    }

    public void SetValue<TValue>(string cacheKey, TValue value, TimeSpan? cacheDuration = null)
    {
        // This overload expires the entry that long after it is set, however often it is read.
        memoryCache.Set(cacheKey, value, cacheDuration ?? DefaultCacheDuration);
    }

    public TValue? GetValue<TValue>(string cacheKey)
    {
        // A missing key, a stored value of another type, or a stored null all give default.
        if (memoryCache.TryGetValue(cacheKey, out TValue? value) && value != null)
        {
            return value;
        }

        return default;
    }

    public void RemoveKey(string cacheKey)
    {
        memoryCache.Remove(cacheKey);
    }
}
