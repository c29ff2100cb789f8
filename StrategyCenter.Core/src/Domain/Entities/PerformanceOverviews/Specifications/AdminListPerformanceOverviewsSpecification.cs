/*
 * Builds the admin query over performance overview records: it always restricts to one period and
 * optionally to one account, numeric metric ranges, a strategy name, tags, symbol roots and
 * strategy ids. Every filter is registered on Query in the constructor, so a fresh instance is
 * needed for each set of criteria. The same query also says which related strategy data to load
 * with each overview and marks the results as read-only.
 */
using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;

namespace StrategyCenter.Core.Domain.Entities.PerformanceOverviews.Specifications;

/// <summary>
/// Each numeric criterion comes as a Gte/Lte pair of nullable decimals, and the text criteria are
/// plain strings that may be empty.
/// </summary>
public sealed class AdminListPerformanceOverviewsSpecification : Specification<PerformanceOverviewEntity>
{
    /// <inheritdoc />
    public AdminListPerformanceOverviewsSpecification(
        OverviewPeriod period,
        UserAccount account,
        string symbolRoot,
        string tag,
        string strategyIds,
        string strategyName,
        decimal? winRateGte,
        decimal? winRateLte,
        decimal? totalPnlGte,
        decimal? totalPnlLte,
        decimal? avgPnlGte,
        decimal? avgPnlLte,
        decimal? avgWinGte,
        decimal? avgWinLte,
        decimal? avgLossGte,
        decimal? avgLossLte,
        decimal? maxTotalProfitGte,
        decimal? maxTotalProfitLte,
        decimal? maxTotalLossGte,
        decimal? maxTotalLossLte,
        decimal? maxDrawdownGte,
        decimal? maxDrawdownLte,
        decimal? drawdownGte,
        decimal? drawdownLte,
        decimal? profitFactorGte,
        decimal? profitFactorLte,
        decimal? returnOnInvestmentGte,
        decimal? returnOnInvestmentLte,
        decimal? maxDrawdownRatioGte,
        decimal? maxDrawdownRatioLte)
    {
        // A null account leaves out the owner filter, so overviews from all accounts can match.
        if (account is not null)
        {
            Query.Where(o => o.Strategy.UserAccount == account);
        }

        // The period filter is the only one with no condition around it, so every result belongs
        // to the requested period.
        Query.Where(o => o.Period == period);

        // Each bound is inclusive and is skipped when null. For example, winRateGte 0.5 with
        // winRateLte left null keeps every overview whose WinRate is 0.5 or higher.
        if (winRateGte.HasValue)
        {
            Query.Where(o => o.WinRate >= winRateGte.Value);
        }

        if (winRateLte.HasValue)
        {
            Query.Where(o => o.WinRate <= winRateLte.Value);
        }

        if (totalPnlGte.HasValue)
        {
            Query.Where(o => o.TotalPnl >= totalPnlGte.Value);
        }

        if (totalPnlLte.HasValue)
        {
            Query.Where(o => o.TotalPnl <= totalPnlLte.Value);
        }

        if (avgPnlGte.HasValue)
        {
            Query.Where(o => o.AvgPnl >= avgPnlGte.Value);
        }

        if (avgPnlLte.HasValue)
        {
            Query.Where(o => o.AvgPnl <= avgPnlLte.Value);
        }

        if (avgWinGte.HasValue)
        {
            Query.Where(o => o.AvgWin >= avgWinGte.Value);
        }

        if (avgWinLte.HasValue)
        {
            Query.Where(o => o.AvgWin <= avgWinLte.Value);
        }

        if (avgLossGte.HasValue)
        {
            Query.Where(o => o.AvgLoss >= avgLossGte.Value);
        }

        if (avgLossLte.HasValue)
        {
            Query.Where(o => o.AvgLoss <= avgLossLte.Value);
        }

        if (maxTotalProfitGte.HasValue)
        {
            Query.Where(o => o.MaxTotalProfit >= maxTotalProfitGte.Value);
        }

        if (maxTotalProfitLte.HasValue)
        {
            Query.Where(o => o.MaxTotalProfit <= maxTotalProfitLte.Value);
        }

        if (maxTotalLossGte.HasValue)
        {
            Query.Where(o => o.MaxTotalLoss >= maxTotalLossGte.Value);
        }

        if (maxTotalLossLte.HasValue)
        {
            Query.Where(o => o.MaxTotalLoss <= maxTotalLossLte.Value);
        }

        if (maxDrawdownGte.HasValue)
        {
            Query.Where(o => o.MaxDrawdown >= maxDrawdownGte.Value);
        }

        if (maxDrawdownLte.HasValue)
        {
            Query.Where(o => o.MaxDrawdown <= maxDrawdownLte.Value);
        }

        if (drawdownGte.HasValue)
        {
            Query.Where(o => o.Drawdown >= drawdownGte.Value);
        }

        if (drawdownLte.HasValue)
        {
            Query.Where(o => o.Drawdown <= drawdownLte.Value);
        }

        if (profitFactorGte.HasValue)
        {
            Query.Where(o => o.ProfitFactor >= profitFactorGte.Value);
        }

        if (profitFactorLte.HasValue)
        {
            Query.Where(o => o.ProfitFactor <= profitFactorLte.Value);
        }

        if (returnOnInvestmentGte.HasValue)
        {
            Query.Where(o => o.ReturnOnInvestment >= returnOnInvestmentGte.Value);
        }

        if (returnOnInvestmentLte.HasValue)
        {
            Query.Where(o => o.ReturnOnInvestment <= returnOnInvestmentLte.Value);
        }

        if (maxDrawdownRatioGte.HasValue)
        {
            Query.Where(o => o.MaxDrawdownRatio >= maxDrawdownRatioGte.Value);
        }

        if (maxDrawdownRatioLte.HasValue)
        {
            Query.Where(o => o.MaxDrawdownRatio <= maxDrawdownRatioLte.Value);
        }

        // Blank or whitespace-only text skips the filter. Otherwise a strategy matches when either
        // Name or DisplayName contains the text, so "abc" matches a Name "xabcx" even if
        // DisplayName does not.
        if (!string.IsNullOrWhiteSpace(strategyName))
        {
            Query.Where(o => o.Strategy.Name.Contains(strategyName) ||
                             o.Strategy.DisplayName.Contains(strategyName));
        }

        if (!string.IsNullOrWhiteSpace(tag))
        {
            // The input is split on commas with no trimming, and each piece goes through
            // TagName.From before being compared. "a,b" yields two values, and a strategy matches
            // when any one of its tags equals either value.
            var tags = tag.Split(",").Select(t => TagName.From(t).Value).ToArray();

            Query.Where(o => o.Strategy.StrategyTags
                .Any(tag => tags
                    .Contains(tag.TagName)));
        }

        if (!string.IsNullOrWhiteSpace(symbolRoot))
        {
            // Symbol roots work like tags: a comma-separated list where the strategy's single
            // SymbolRoot must equal one of the converted entries.
            var symbolRoots = symbolRoot.Split(",").Select(s => SymbolRoot.From(s).Value).ToArray();

            Query.Where(o => symbolRoots
                .Contains(o.Strategy.SymbolRoot));
        }

        if (!string.IsNullOrWhiteSpace(strategyIds))
        {
            // The raw id string goes to StrategyId.ParseFromString inside the predicate, and an
            // overview is kept only when its strategy's Id appears in the parsed set.
            Query.Where(o => StrategyId.ParseFromString(strategyIds)
                .Contains(o.Strategy.Id));
        }

        // Strategy is included three times so that each ThenInclude branch can load a different
        // navigation. Ordering the position change logs by Datetime descending and taking one
        // limits the loaded logs to the latest entry.
        Query.Include(o => o.Strategy)
            .ThenInclude(s => s.PositionChangeLogs
                .OrderByDescending(p => p.Datetime)
                .Take(1))
            .Include(o => o.Strategy)
            .ThenInclude(s => s.StrategyTags)
            .Include(o => o.Strategy)
            .ThenInclude(s => s.StrategySignal)
            .AsNoTracking();
    }
}
