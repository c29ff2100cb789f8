/*
 * Builds a query for performance overviews of one strategy and period, optionally loading the
 * owning strategy with its latest position change log and its tags, and requests no tracking in
 * every case.
 */
using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;

namespace StrategyCenter.Core.Domain.Entities.PerformanceOverviews.Specifications;

/// <summary>
/// 查询指定策略和周期的绩效总览规约
/// </summary>
public sealed class GetPerformanceOverviewSpecification
    : Specification<PerformanceOverviewEntity>
{
    /// <summary>
    /// 构造函数，支持关联加载
    /// </summary>
    /// <param name="strategyId">策略ID</param>
    /// <param name="period">周期</param>
    /// <param name="includeRelationships">是否包含关联（默认：true）</param>
    public GetPerformanceOverviewSpecification(
        StrategyId strategyId,
        OverviewPeriod period,
        bool includeRelationships = true)
    {
        Query
            .Where(o => o.StrategyId == strategyId && o.Period == period);

        if (includeRelationships)
        {
            // Strategy is included twice so each ThenInclude starts from Strategy; the first asks
            // only for the log with the newest Datetime.
            Query
                .Include(o => o.Strategy)
                    .ThenInclude(s => s.PositionChangeLogs.OrderByDescending(p => p.Datetime).Take(1))
                // ✅ 加载策略标签关联
                .Include(o => o.Strategy)
                    .ThenInclude(s => s.StrategyTags);
        }

        // Sits outside the if, so it applies whether or not relationships are loaded.
        Query.AsNoTracking();
    }
}
