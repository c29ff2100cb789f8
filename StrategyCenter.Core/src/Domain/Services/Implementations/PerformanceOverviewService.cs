/*
 * Builds a strategy's performance overview by fetching all its trades once and computing one
 * statistics entry per period. GeneratePeriods supplies each period with its start date.
 * GenerateOverviewAsync filters trades by close time for the dated periods and by the Simulated
 * flag for the Simulated and Online entries. It then computes TradeStatistics against the
 * strategy's initial capital for each filtered set.
 */
using SeldeVia.SharedKernel;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain.Services.Implementations;

public sealed class PerformanceOverviewService : IPerformanceOverviewService
{
    private readonly ITransactionService _transactionService;

    public PerformanceOverviewService(ITransactionService _transactionService)
    {
        this._transactionService = _transactionService;
    }

    /// <summary>
    /// 從交易記錄進行統計並生成績效報告
    /// </summary>
    /// <returns>策略績效報告列表</returns>
    [AllowAnonymous]
    public async Task<IEnumerable<PerformanceOverviewEntity>> GenerateOverviewAsync(StrategyEntity strategy, CancellationToken cancellationToken = default)
    {
        var trades = await _transactionService.GetTradesAsync(strategy.Id, DateTimeWrapper.MinValue, DateTimeWrapper.Now, true, false, cancellationToken);

        var report = new List<PerformanceOverviewEntity>();
        var now = DateTimeWrapper.Now;

        foreach (var (beginDate, period) in GeneratePeriods())
        {
            IEnumerable<Trade> periodTrades;
            if (period == OverviewPeriod.Online)
            {
                periodTrades = trades.Where(x => !x.Simulated);
            }
            else if (period == OverviewPeriod.Simulated)
            {
                periodTrades = trades.Where(x => x.Simulated);
            }
            else
            {
                // Dated periods, including All which starts at MinValue, keep trades closed
                // between the period start and now, both ends inclusive, mixing simulated and live
                // trades.
                periodTrades = trades.Where(x => x.ClosePositionDatetime >= beginDate && x.ClosePositionDatetime <= now);
            }

            var tradeStats = TradeStatistics.FromTrades(periodTrades, strategy.InitialCapital);
            var item = PerformanceOverviewEntity.FromTradeStatistics(strategy.Id, period, tradeStats);
            report.Add(item);
        }
        return report;
    }

    /// <summary>
    /// 生成所有的 period
    /// </summary>
    private static List<(DateTime, OverviewPeriod)> GeneratePeriods()
    {
        var periods = new List<(DateTime, OverviewPeriod)>();
        var today = DateTimeWrapper.Now.Date;

        // Periods use fixed day counts rather than calendar months, counted back from midnight
        // today, e.g. OneYear starts 365 days before today's date.
        var oneMonthBeforeNow = today - TimeSpan.FromDays(30);
        var threeMonthsBeforeNow = today - TimeSpan.FromDays(90);
        var sixMonthsBeforeNow = today - TimeSpan.FromDays(180);
        var oneYearBeforeNow = today - TimeSpan.FromDays(365);
        var twoYearsBeforeNow = today - TimeSpan.FromDays(730);
        var threeYearsBeforeNow = today - TimeSpan.FromDays(1095);

        // 只支援同一年的YTD
        var ytd = new DateTime(today.Year, 1, 1);

        // The order of this list sets the order of entries in the report.
        periods.Add((oneMonthBeforeNow, OverviewPeriod.OneMonth));
        periods.Add((threeMonthsBeforeNow, OverviewPeriod.ThreeMonths));
        periods.Add((sixMonthsBeforeNow, OverviewPeriod.SixMonths));
        periods.Add((oneYearBeforeNow, OverviewPeriod.OneYear));
        periods.Add((ytd, OverviewPeriod.YearToDate));
        periods.Add((twoYearsBeforeNow, OverviewPeriod.TwoYears));
        periods.Add((threeYearsBeforeNow, OverviewPeriod.ThreeYears));
        // The Simulated and Online entries carry MinValue only to fill the tuple; their start date
        // is not used when filtering.
        periods.Add((DateTimeWrapper.MinValue, OverviewPeriod.All));
        periods.Add((DateTimeWrapper.MinValue, OverviewPeriod.Simulated));
        periods.Add((DateTimeWrapper.MinValue, OverviewPeriod.Online));

        return periods;
    }
}
