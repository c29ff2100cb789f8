namespace StrategyCenter.Core.Domain.Entities.Portfolios;

/// <summary>
/// A month of a strategy's (or a group's) portfolio: the first day of the month and the sum of its
/// daily realized profit and loss.
/// </summary>
public sealed record MonthlyPortfolio(DateTime Datetime, decimal RealizedPnl);
