namespace StrategyCenter.Core.Domain.Shared;

/// <summary>
/// The open quantity and its average price at the end of one day.
/// </summary>
public sealed record Breakdown(int Qty, decimal AveragePrice);
