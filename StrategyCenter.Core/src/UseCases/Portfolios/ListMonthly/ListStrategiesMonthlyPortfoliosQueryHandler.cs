/*
 * Builds month-by-month realized PnL totals across a group of strategies. Handle validates the
 * account, widens the date window through HandleDatetime, and caps the group at ten ids. It then
 * checks access per strategy and pools each accessible strategy's rows. The pooled rows are summed
 * per calendar month, so the same month from different strategies becomes one total.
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

public sealed record ListStrategiesMonthlyPortfoliosQuery(
    string Account,
    string StrategyIds,
    DateTime? DatetimeGte,
    DateTime? DatetimeLte,
    IEnumerable<int> ReadableStrategyIds,
    bool IsAdmin
) : IQuery<Result<List<MonthlyPortfolio>>>;

internal sealed class ListStrategiesMonthlyPortfoliosQueryHandler(
    IUnitOfWork _unitOfWork,
    IStrategyService _strategyService
) : IQueryHandler<ListStrategiesMonthlyPortfoliosQuery, Result<List<MonthlyPortfolio>>>
{
    private readonly IUnitOfWork _unitOfWork = _unitOfWork;
    private readonly IStrategyService _strategyService = _strategyService;

    [AllowAnonymous]
    public async Task<Result<List<MonthlyPortfolio>>> Handle(
        ListStrategiesMonthlyPortfoliosQuery query,
        CancellationToken cancellationToken
    )
    {
        // An invalid account stops the query with its first error before any strategy is looked
        // up.
        var userAccountResult = UserAccount.From(query.Account);
        if (userAccountResult.HasError)
        {
            return userAccountResult.Errors.First().ToResult<List<MonthlyPortfolio>>();
        }

        var (datetimeGte, datetimeLte) = HandleDatetime(query.DatetimeGte, query.DatetimeLte);

        var strategyIds = StrategyId.ParseFromString(query.StrategyIds);
        // Eleven or more ids fail the whole query, while exactly ten is allowed.
        if (strategyIds.Count > 10)
        {
            return DomainErrors.Strategy.ReachedMaxNumberOfStrategyGroup().ToResult<List<MonthlyPortfolio>>();
        }

        var portfolios = new List<PortfolioEntity>();
        foreach (var strategyId in strategyIds)
        {
            // Admins may read every strategy, and others only those whose id is in
            // ReadableStrategyIds.
            var hasReadPermission = query.IsAdmin || query.ReadableStrategyIds.Contains(strategyId.Value);
            var strategyResult = await _strategyService.VerifyPermissionAndGetAsync(
                strategyId,
                userAccountResult.Value,
                hasReadPermission,
                cancellationToken
            );
            // A strategy that yields no result is skipped instead of failing the query, so the
            // totals cover only the remaining strategies.
            if (strategyResult.IsNull)
            {
                continue;
            }

            var specification = new ListPortfoliosSpecification(
                strategyId,
                datetimeGte,
                datetimeLte
            );

            portfolios.AddRange(await _unitOfWork.PortfolioRepository.ListAsync(specification, cancellationToken));
        }

        var monthlyPortfolios = new List<MonthlyPortfolio>();
        // Rows from all strategies share one bucket per year and month, so 5 and -2 from two
        // strategies in the same month give 3.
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

        // Sorted by each month's first day; no rows gives an empty successful list.
        return monthlyPortfolios.OrderBy(m => m.Datetime).ToList().ToResult();
    }

    /// <summary>
    /// Widens the bounds to whole months. The start defaults to twelve months ago and snaps to the
    /// 1st at midnight. The end defaults to now and moves to 23:59:59 on its month's last day, so
    /// the 10th of February in a leap year becomes the 29th. Components are reused and labelled UTC
    /// without conversion.
    /// </summary>
    private static (DateTime, DateTime) HandleDatetime(DateTime? gte, DateTime? lte)
    {
        var startDatetime = gte ?? DateTimeWrapper.Now.AddMonths(-12);
        startDatetime = new DateTime(startDatetime.Year, startDatetime.Month, 1, 0, 0, 0, DateTimeKind.Utc);

        var endDatetime = lte ?? DateTimeWrapper.Now;

        var lastDayOfMonth = new DateTime(
            endDatetime.Year,
            endDatetime.Month,
            DateTime.DaysInMonth(endDatetime.Year, endDatetime.Month), 0, 0, 0, DateTimeKind.Utc
        );

        endDatetime = lastDayOfMonth.Date.AddHours(23).AddMinutes(59).AddSeconds(59);

        return (startDatetime, endDatetime);
    }
}
