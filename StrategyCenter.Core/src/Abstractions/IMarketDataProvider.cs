/*
 * Supplies instrument settlement prices for a given date and time.
 */
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Abstractions;

public interface IMarketDataProvider
{
    Task<List<SettlementPriceInfo>> GetSettlementPriceInfosAsync(DateTime datetime);
}
