/*
 * Keyed cache contract: typed read, write with an optional lifetime, and eviction by key.
 */
namespace StrategyCenter.Core.Abstractions;

public interface ICacheService
{
    TValue GetValue<TValue>(string cacheKey);
    void SetValue<TValue>(string cacheKey, TValue value, TimeSpan? cacheDuration = null);
    void RemoveKey(string cacheKey);
}
