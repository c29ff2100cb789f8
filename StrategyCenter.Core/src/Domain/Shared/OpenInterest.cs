namespace StrategyCenter.Core.Domain.Shared;

/// <summary>
/// A strategy's open position in one symbol, read by raw SQL from the unarchived transactions:
/// qty is signed, positive long and negative short.
/// </summary>
public sealed class OpenInterest
{
    public string Symbol { get; set; } = string.Empty;

    public int StrategyId { get; set; }

    public int Qty { get; set; }
}
