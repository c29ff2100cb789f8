/*
 * Declares asynchronous generation of a sequence of performance overview entities for one
 * strategy.
 */
namespace StrategyCenter.Core.Domain.Services.Interfaces;

public interface IPerformanceOverviewService
{
	Task<IEnumerable<PerformanceOverviewEntity>> GenerateOverviewAsync(StrategyEntity strategy, CancellationToken cancellationToken = default);
}
