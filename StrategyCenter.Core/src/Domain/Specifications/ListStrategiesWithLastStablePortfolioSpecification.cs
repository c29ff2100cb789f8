/*
 * Loads every strategy without tracking, with its portfolio collection cut down to one entry.
 */
using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;

namespace StrategyCenter.Core.Domain.Specifications;

/// <summary>
/// 列出策略及其上一次（可穩定）的投組規格
/// </summary>
public sealed class ListStrategiesWithLastStablePortfolioSpecification : Specification<StrategyEntity>
{
    /// <summary>
    /// 列出策略及其上一次（可穩定）的投組規格
    /// </summary>
    public ListStrategiesWithLastStablePortfolioSpecification()
    {
        // Sorting portfolios newest first and skipping one includes the second-newest portfolio; a
        // strategy with a single portfolio gets an empty collection.
        Query.Include(s => s.Portfolios
                            .OrderByDescending(p => p.Datetime)
                            .Skip(1).Take(1))
            .AsNoTracking();
    }
}
