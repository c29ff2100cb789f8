/*
 * Declares daily PnL calculation for a strategy that yields portfolio entities. An optional last
 * stable portfolio may be passed and defaults to null.
 */
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain.Services.Interfaces;

public interface IPortfolioService
{
	Task<IEnumerable<PortfolioEntity>> CalculateDailyPnlAsync(StrategyId strategyId, PortfolioEntity? lastStablePortfolio = null, CancellationToken cancellationToken = default);
}
