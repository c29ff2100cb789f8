/*
 * Builds a read-only query over performance overviews of a single period that the given account
 * may see, either because it owns the strategy or because the strategy id is in the accessible
 * list. Optional numeric bounds, a name search and comma-separated tag, symbol root and strategy
 * id lists each add one more condition, so every supplied filter narrows the result further. The
 * matching rows come back with their strategy, its tags, its signal and only its most recent
 * position change log.
 */
using SeldeVia.SharedKernel.Specifications;
namespace StrategyCenter.Core.Domain.Entities.PerformanceOverviews.Specifications;

public sealed class ListPerformanceOverviewsSpecification : Specification<PerformanceOverviewEntity>
{
    public ListPerformanceOverviewsSpecification(OverviewPeriod period, UserAccount account, string symbolRoot, string tag, string strategyIds, string strategyName, IEnumerable<StrategyId> accessibleStrategyIds, decimal? winRateGte, decimal? winRateLte, decimal? totalPnlGte, decimal? totalPnlLte, decimal? avgPnlGte, decimal? avgPnlLte, decimal? avgWinGte, decimal? avgWinLte, decimal? avgLossGte, decimal? avgLossLte, decimal? maxTotalProfitGte, decimal? maxTotalProfitLte, decimal? maxTotalLossGte, decimal? maxTotalLossLte, decimal? maxDrawdownGte, decimal? maxDrawdownLte, decimal? drawdownGte, decimal? drawdownLte, decimal? profitFactorGte, decimal? profitFactorLte, decimal? returnOnInvestmentGte, decimal? returnOnInvestmentLte, decimal? maxDrawdownRatioGte, decimal? maxDrawdownRatioLte)
    {
        Query
           .Where(o => o.Strategy.UserAccount == account || accessibleStrategyIds.Contains(o.StrategyId));
        Query
           .Where(o => o.Period == period);

        // Every bound is inclusive and skipped when null, so winRateGte 0.5 keeps a win rate of
        // exactly 0.5, and a Gte bound above its Lte bound matches nothing.
        if (winRateGte.HasValue)
            Query.Where(o => o.WinRate >= winRateGte.Value);
        if (winRateLte.HasValue)
            Query.Where(o => o.WinRate <= winRateLte.Value);
        if (totalPnlGte.HasValue)
            Query.Where(o => o.TotalPnl >= totalPnlGte.Value);
        if (totalPnlLte.HasValue)
            Query.Where(o => o.TotalPnl <= totalPnlLte.Value);
        if (avgPnlGte.HasValue)
            Query.Where(o => o.AvgPnl >= avgPnlGte.Value);
        if (avgPnlLte.HasValue)
            Query.Where(o => o.AvgPnl <= avgPnlLte.Value);
        if (avgWinGte.HasValue)
            Query.Where(o => o.AvgWin >= avgWinGte.Value);
        if (avgWinLte.HasValue)
            Query.Where(o => o.AvgWin <= avgWinLte.Value);
        if (avgLossGte.HasValue)
            Query.Where(o => o.AvgLoss >= avgLossGte.Value);
        if (avgLossLte.HasValue)
            Query.Where(o => o.AvgLoss <= avgLossLte.Value);
        if (maxTotalProfitGte.HasValue)
            Query.Where(o => o.MaxTotalProfit >= maxTotalProfitGte.Value);
        if (maxTotalProfitLte.HasValue)
            Query.Where(o => o.MaxTotalProfit <= maxTotalProfitLte.Value);
        if (maxTotalLossGte.HasValue)
            Query.Where(o => o.MaxTotalLoss >= maxTotalLossGte.Value);
        if (maxTotalLossLte.HasValue)
            Query.Where(o => o.MaxTotalLoss <= maxTotalLossLte.Value);
        if (maxDrawdownGte.HasValue)
            Query.Where(o => o.MaxDrawdown >= maxDrawdownGte.Value);
        if (maxDrawdownLte.HasValue)
            Query.Where(o => o.MaxDrawdown <= maxDrawdownLte.Value);
        if (drawdownGte.HasValue)
            Query.Where(o => o.Drawdown >= drawdownGte.Value);
        if (drawdownLte.HasValue)
            Query.Where(o => o.Drawdown <= drawdownLte.Value);
        if (profitFactorGte.HasValue)
            Query.Where(o => o.ProfitFactor >= profitFactorGte.Value);
        if (profitFactorLte.HasValue)
            Query.Where(o => o.ProfitFactor <= profitFactorLte.Value);
        if (returnOnInvestmentGte.HasValue)
            Query.Where(o => o.ReturnOnInvestment >= returnOnInvestmentGte.Value);
        if (returnOnInvestmentLte.HasValue)
            Query.Where(o => o.ReturnOnInvestment <= returnOnInvestmentLte.Value);
        if (maxDrawdownRatioGte.HasValue)
            Query.Where(o => o.MaxDrawdownRatio >= maxDrawdownRatioGte.Value);
        if (maxDrawdownRatioLte.HasValue)
            Query.Where(o => o.MaxDrawdownRatio <= maxDrawdownRatioLte.Value);
        // A name search that is empty or only whitespace adds no condition, and a non-blank one
        // matches if it occurs in either Name or DisplayName.
        if (!string.IsNullOrWhiteSpace(strategyName))
            Query.Where(o => o.Strategy.Name.Contains(strategyName) || o.Strategy.DisplayName.Contains(strategyName));



        if (!string.IsNullOrWhiteSpace(tag))
        {
            // The input "a,b" becomes two tags, each passed through TagName.From, and a strategy
            // matches if any one of its tags is in that set.
            var tags = tag.Split(",").Select(t => TagName.From(t).Value).ToArray();
            Query.Where(o => o.Strategy.StrategyTags.Any(tag => tags.Contains(tag.TagName)));
        }

        if (!string.IsNullOrWhiteSpace(symbolRoot))
        {
            // Each comma-separated part goes through SymbolRoot.From, and the strategy's symbol
            // root must equal one of the resulting values.
            var symbolRoots = symbolRoot.Split(",").Select(s => SymbolRoot.From(s).Value).ToArray();
            Query.Where(o => symbolRoots.Contains(o.Strategy.SymbolRoot));
        }

        if (!string.IsNullOrWhiteSpace(strategyIds))
        {
            // The id list is parsed by StrategyId.ParseFromString, and only overviews whose
            // strategy id appears in that parsed list pass.
            Query.Where(o => StrategyId.ParseFromString(strategyIds).Contains(o.Strategy.Id));
        }


        // Strategy is included once before each ThenInclude so that all three of its navigations
        // load, and the position change logs are cut to the single newest one by Datetime.
        Query
            .Include(o => o.Strategy)
            .ThenInclude(s => s.PositionChangeLogs.OrderByDescending(p => p.Datetime).Take(1))
            .Include(o => o.Strategy)
            .ThenInclude(s => s.StrategyTags)
            .Include(o => o.Strategy)
            .ThenInclude(s => s.StrategySignal);

        // The loaded entities are not tracked by the context, so changing them here will not save
        // those changes.
        Query.AsNoTracking();


    }
}
