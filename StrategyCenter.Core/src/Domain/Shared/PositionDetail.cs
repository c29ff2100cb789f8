/*
 * Record of one symbol's position: quantity, average and optional market price, optional PnL.
 */
namespace StrategyCenter.Core.Domain.Shared;

public sealed record PositionDetail(Symbol Symbol, int Qty, decimal AveragePrice, decimal? MarketPrice, decimal? Pnl, DateTime Datetime);
