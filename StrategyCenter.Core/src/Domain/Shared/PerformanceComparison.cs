/*
 * Bundles simulated, online and diff trade statistics into one record.
 */
namespace StrategyCenter.Core.Domain.Shared;

public sealed record PerformanceComparison(TradeStatistics SimulatedTradeStatistic, TradeStatistics OnlineTradeStatistic, TradeStatistics DiffTradeStatistic);
