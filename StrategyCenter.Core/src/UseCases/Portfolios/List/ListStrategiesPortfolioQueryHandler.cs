/*
 * Answers a query for the combined portfolio series of up to ten strategies. Handle validates the
 * account and strategy ids, then FetchPortfoliosAsync loads each permitted strategy's portfolios
 * from 30 days before the requested start and collects the union of their datetimes.
 * FillMissingPortfolios pads each strategy onto that shared timeline, the rows are trimmed to the
 * requested bounds, and AggregatePortfoliosByDate sums them into one row per datetime. The order
 * matters: padding needs the full date union and the lookback rows, so trimming happens only
 * afterwards.
 */
using SeldeVia.SharedKernel.Monads;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.Portfolios.Specifications;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Portfolios.List;

public sealed class ListStrategiesPortfolioQueryHandler(IUnitOfWork _unitOfWork, IStrategyService _strategyService) : IQueryHandler<ListStrategiesPortfoliosQuery, Result<List<PortfolioEntity>>>
{
    // Max number of strategy ids can be accepted
    private const int MaxStrategyIds = 10;

    private readonly IUnitOfWork _unitOfWork = _unitOfWork;
    private readonly IStrategyService _strategyService = _strategyService;

    [AllowAnonymous]
    public async Task<Result<List<PortfolioEntity>>> Handle(
        ListStrategiesPortfoliosQuery query,
        CancellationToken cancellationToken)
    {
        // Construct and validate domain entities
        var account = UserAccount.From(query.Account);
        // Only the first account error is returned, even if there are several.
        if (account.HasError)
            return account.Errors.First().ToResult<List<PortfolioEntity>>();
        var datetimeGte = DateTimeWrapper.HandleDatetimeGte(query.DatetimeGte);
        var datetimeLte = DateTimeWrapper.HandleDatetimeLte(query.DatetimeLte);
        var strategyIds = StrategyId.ParseFromString(query.StrategyIds);

        // Not allow to request if strategy ids number exceeds max value
        if (strategyIds.Count > MaxStrategyIds)
        {
            // For example, 11 parsed ids end the request here with no portfolios fetched; 10 are
            // allowed.
            return DomainErrors.Strategy.ReachedMaxNumberOfStrategyGroup().ToResult<List<PortfolioEntity>>();
        }

        // Fetch portfolios merged as dictionary type, along with all fetched distinct datetimes
        var (portfoliosMap, distinctDatetimes) = await FetchPortfoliosAsync(
            query, account.Value, strategyIds, datetimeGte, datetimeLte, cancellationToken);

        return AggregatePortfoliosByDate(
            portfoliosMap.Values
                .SelectMany(portfolios => FillMissingPortfolios(distinctDatetimes, portfolios))
                .ToList() // Executed here before global filtering by Datetime bounds, 
                          // to avoid incomplete portfolios data due to missing datetimes.
                .Where(p => p.Datetime >= datetimeGte && p.Datetime <= datetimeLte)
                .ToList()
        ).ToResult();
    }

    /// <summary>
    /// Fetch portfolios for each strategy indicated by strategyIds based on
    /// the conditions provided by caller and return all portfolios merged and distinct datetimes following ascending order.
    /// </summary>
    private async Task<(Dictionary<StrategyId, List<PortfolioEntity>> PortfoliosMap, List<DateTime> DistinctDatetimes)> FetchPortfoliosAsync(ListStrategiesPortfoliosQuery query,
        UserAccount userAccount, 
        List<StrategyId> strategyIds,
        DateTime datetimeGte, 
        DateTime datetimeLte,
        CancellationToken cancellationToken)
    {
        var portfoliosMap = new Dictionary<StrategyId, List<PortfolioEntity>>();
        var distinctDatetimes = new HashSet<DateTime>();

        foreach (var strategyId in strategyIds)
        {
            // Verify if the user account can visit the entity
            var hasReadPermission = query.IsAdmin ||
                query.ReadableStrategyIds.Contains(strategyId.Value);

            // Verify whether account has read permission, before fetching portfolios
            var strategyCheckResult = await _strategyService
                .VerifyPermissionAndGetAsync(strategyId, userAccount, hasReadPermission, cancellationToken);

            // A strategy the account may not read is skipped without an error, so the combined
            // result simply leaves it out.
            if (strategyCheckResult.IsNull)
                continue;

            // The 30-day lookback gives each strategy an earlier row to carry forward into the
            // first requested dates; Handle later filters these lookback rows out.
            var specification = new ListPortfoliosSpecification(strategyId, datetimeGte.AddDays(-30), datetimeLte);
            var portfolios = await _unitOfWork.PortfolioRepository.ListAsync(specification, cancellationToken);

            // Collect all distinct datetimes
            foreach (var portfolio in portfolios)
            {
                // A HashSet keeps a datetime shared by several strategies only once.
                distinctDatetimes.Add(portfolio.Datetime);
            }
            portfoliosMap[strategyId] = portfolios;
        }

        // Ascending order is required because FillMissingPortfolios carries values forward from
        // the previous datetime in iteration order.
        var sortedDistinctDatetimes = distinctDatetimes.OrderBy(dt => dt).ToList();

        return (portfoliosMap, sortedDistinctDatetimes);
    }

    private static List<PortfolioEntity> AggregatePortfoliosByDate(List<PortfolioEntity> portfolios)
    {
        // Aggregated rows mix several strategies, so they carry StrategyId.Null instead of a real
        // id.
        var strategyId = StrategyId.Null;
        // The last argument is recomputed as the group's daily unrealized plus daily realized sum,
        // rather than summing a stored total.
        return portfolios
            .GroupBy(p => p.Datetime)
            .Select(g => PortfolioEntity.Create(
                strategyId,
                g.Key,
                g.Sum(p => p.UnrealizedPnl),
                g.Sum(p => p.RealizedPnl),
                g.Sum(p => p.NetPnl),
                g.Sum(p => p.DailyUnrealizedPnl),
                g.Sum(p => p.DailyRealizedPnl),
                g.Sum(p => p.DailyUnrealizedPnl) + g.Sum(p => p.DailyRealizedPnl)
                ))
            .OrderBy(p => p.Datetime)
            .ToList();
    }

    private static List<PortfolioEntity> FillMissingPortfolios(
        List<DateTime> datetimes, 
        List<PortfolioEntity> portfolios)
    {
        List<PortfolioEntity> resultList = [];
        PortfolioEntity? previousPortfolio = null;

        // ToDictionary throws if one strategy's list holds two portfolios with the same Datetime.
        Dictionary<DateTime, PortfolioEntity> portfoliosByDate = portfolios.ToDictionary(p => p.Datetime, p => p);

        foreach (var dt in datetimes)
        {
            // On a miss, TryGetValue leaves portfolio null, so a row is synthesized only once an
            // earlier real row exists. Example: dates D1, D2, D3 with rows at D1 and D3 give D2 a
            // copy whose realized and net PnL equal D1's NetPnl and whose other fields are zero.
            if (!portfoliosByDate.TryGetValue(dt, out var portfolio) && previousPortfolio != null)
            {
                portfolio = PortfolioEntity.Create(
                    previousPortfolio.StrategyId,
                    dt,
                    0,
                    previousPortfolio.NetPnl,
                    previousPortfolio.NetPnl,
                    0,
                    0,
                    0
                );
            }

            // Dates before the strategy's first row stay null and are skipped, so no strategy gets
            // rows before it has data.
            if(portfolio != null)
            {
                resultList.Add(portfolio);
                // A synthesized row also becomes the previous one, so a longer gap keeps carrying
                // the same NetPnl.
                previousPortfolio = portfolio;
            }
        }

        return resultList;
    }
}
