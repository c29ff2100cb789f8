/*
 * Holds one lot's time, price, integer quantity, commission and tax as an immutable record.
 */
namespace StrategyCenter.Core.Domain.Shared;

public sealed record TradeLotDetail(DateTime DateTime, decimal Price, int Qty, decimal Commission, decimal Tax);
