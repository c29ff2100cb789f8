namespace StrategyCenter.Core.UseCases.InternalOrders.CreateSimulatedInternalOrders;

/// <summary>
/// One filled simulated order as a client sends it: qty is signed, positive a buy and negative a sell.
/// </summary>
public sealed record SimulatedInternalOrder(string Symbol, decimal Price, int Qty, DateTime Datetime);
