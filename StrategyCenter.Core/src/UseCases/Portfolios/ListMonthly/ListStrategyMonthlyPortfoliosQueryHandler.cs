/*
 * Produces monthly realized PnL totals for a single strategy. The account is validated first, then
 * the strategy is fetched with the caller's read permission. A missing result is reported as a
 * not-found error rather than skipped. The date window is widened to whole months, and the
 * matching portfolio rows are summed per calendar month, oldest first.
 */
using StrategyCenter.Core.Domain.Entities.Portfolios;
using StrategyCenter.Core.Domain.Entities.Portfolios.Specifications;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Portfolios.ListMonthly;

internal sealed class ListStrategyMonthlyPortfoliosQueryHandler(
    IUnitOfWork _unitOfWork,
    IStrategyService _strategyService
) : IQueryHandler<ListStrategyMonthlyPortfoliosQuery, Result<List<MonthlyPortfolio>>>
{
    private readonly IUnitOfWork _unitOfWork = _unitOfWork;
    private readonly IStrategyService _strategyService = _strategyService;

    [AllowAnonymous]
    public async Task<Result<List<MonthlyPortfolio>>> Handle(
        ListStrategyMonthlyPortfoliosQuery query,
        CancellationToken cancellationToken
    )
    {
        var strategyId = StrategyId.From(query.StrategyId);

        var userAccountResult = UserAccount.From(query.Account);
        if (userAccountResult.HasError)
        {
            return userAccountResult.Errors.First().ToResult<List<MonthlyPortfolio>>();
        }

        var strategyResult = await _strategyService.VerifyPermissionAndGetAsync(
          strategyId,
          userAccountResult.Value,
          query.HasReadPermission,
          cancellationToken
        );
        // Unlike the multi-strategy handler, a null result fails the query with the strategy id.
        if (strategyResult.IsNull)
        {
            return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<List<MonthlyPortfolio>>();
        }

        // Without a lower bound the window starts twelve months back, and either way it snaps to
        // the 1st of that month at 00:00, labelled UTC.
        var startDatetime = query.DatetimeGte ?? DateTimeWrapper.Now.AddMonths(-12);
        startDatetime = new DateTime(startDatetime.Year, startDatetime.Month, 1, 0, 0, 0, DateTimeKind.Utc);

        var endDatetime = query.DatetimeLte ?? DateTimeWrapper.Now;

        // The end is pushed to the last calendar day of its month, so an upper bound of the 3rd of
        // April ends on the 30th.
        var lastDayOfMonth = new DateTime(
            endDatetime.Year,
            endDatetime.Month,
            DateTime.DaysInMonth(endDatetime.Year, endDatetime.Month), 0, 0, 0, DateTimeKind.Utc
        );
        endDatetime = lastDayOfMonth.Date.AddHours(23).AddMinutes(59).AddSeconds(59); // 將時間設為 23:59:59

        var specification = new ListPortfoliosSpecification(
            strategyId,
            startDatetime,
            endDatetime
        );
        var portfolios = await _unitOfWork.PortfolioRepository.ListAsync(specification, cancellationToken);

        var monthlyPortfolios = new List<MonthlyPortfolio>();
        // Buckets are keyed by year and month only, so months with no rows produce no entry rather
        // than a zero total.
        foreach (var grouped in portfolios.GroupBy(data => new { data.Datetime.Year, data.Datetime.Month }))
        {
            // 计算每组的 DailyRealizedPnl 总和
            var sum = grouped.Sum(obj => obj.DailyRealizedPnl);

            var monthlyPortfolio = new MonthlyPortfolio(
                new DateTime(grouped.Key.Year, grouped.Key.Month, 1),
                sum
            );

            monthlyPortfolios.Add(monthlyPortfolio);
        }

        // An empty row set yields an empty successful list.
        return monthlyPortfolios.OrderBy(m => m.Datetime).ToList().ToResult();
    }
}
