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

/// <summary>
/// Returns one strategy's portfolios and, when the strategy went live inside the requested range,
/// makes sure a row exists on the go-live date.
/// </summary>
internal sealed class ListStrategyPortfolioQueryHandler(
    IUnitOfWork _unitOfWork, 
    IStrategyService _strategyService,
    ITransactionService _transactionService
    ) : IQueryHandler<ListStrategyPortfoliosQuery, Result<List<PortfolioEntity>>>
{
    private readonly IUnitOfWork _unitOfWork = _unitOfWork;
    private readonly IStrategyService _strategyService = _strategyService;
    private readonly ITransactionService _transactionService = _transactionService;

    [AllowAnonymous]
    public async Task<Result<List<PortfolioEntity>>> Handle(ListStrategyPortfoliosQuery query, CancellationToken cancellationToken)
    {
        // Construct and validate domain entities
        StrategyId strategyId = StrategyId.From(query.StrategyId);
        var account = UserAccount.From(query.Account);
        if (account.HasError)
            return account.Errors.First().ToResult<List<PortfolioEntity>>();
        var datetimeGte = DateTimeWrapper.HandleDatetimeGte(query.DatetimeGte);
        var datetimeLte = DateTimeWrapper.HandleDatetimeLte(query.DatetimeLte);

        // Verify whether account has read permission, before fetching strategy
        var strategyCheckResult = await _strategyService
            .VerifyPermissionAndGetAsync(strategyId, account.Value, query.HasReadPermission, cancellationToken);

        // if has no read permission, return not found strategy error
        if (strategyCheckResult.IsNull)
        {
            // A missing strategy and a denied one both give the same not-found error.
            return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<List<PortfolioEntity>>();
        }

        var specification = new ListPortfoliosSpecification(strategyId, datetimeGte, datetimeLte);
        List<PortfolioEntity> portfolios = await _unitOfWork.PortfolioRepository.ListAsync(specification, cancellationToken);

        // If datetimeGte is same for all strategies, so the strategy upsert date can be treated as the date a strategy is put online
        var transactions = await _transactionService.GetTransactionsSummaryForStrategyAsync(strategyId, cancellationToken);

        // return fetched transaction's earliest datetime as DateTime?
        // Status assigner or intenal backtesting tool, may not use simulated mechanism while uploading data via API.
        // The reason is that may be no one will conduct a simulated backtesting meanwhile Status assigner is working.
        DateTime? firstUpsertDate = transactions
            .Where(t => !t.Simulated)
            .Select(t => t.Datetime)
            .OrderBy(t => t)
            .FirstOrDefault();

        // need to process specially cases that users only query from now backward a bit
        // into the history, before the strategy go online
        // if following conditions, doing the following:
        // 1. firstUpsertDate of Transaction is not null
        // 2. firstUpsertDate is between datetimeGte and datetimeLte
        // 3. there is no any portfolio has matched date of onlineDate
        // fetch the portfolio whose datetime is the max datetine < onlineDate,
        // add a copy of it into portfolios list with its datetime set as onlineDate
        if (firstUpsertDate != null 
            && firstUpsertDate >= datetimeGte 
            && firstUpsertDate <= datetimeLte)
        {
            // Transaction datetimes are taken as UTC and the go-live day is counted in Taipei
            // time, so 2024-01-01 20:00 UTC becomes 2024-01-02.
            firstUpsertDate = DateTime.SpecifyKind((DateTime)firstUpsertDate, DateTimeKind.Utc);
            // Looked up by Windows zone id; on a host without it, FindSystemTimeZoneById throws.
            TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Taipei Standard Time");
            DateTime utc8Time = TimeZoneInfo.ConvertTimeFromUtc((DateTime)firstUpsertDate, timeZoneInfo);
            DateTime onlineDate = utc8Time.Date;
            // Compares by calendar date only, so a row at any time on the go-live day counts as
            // present.
            if (!portfolios.Any(p => p.Datetime.Date == onlineDate))
            {
                // Only rows already inside the requested range are searched, so nothing is added
                // if the range holds no row on or before the go-live date.
                var foundPortfolio = portfolios
                    .Where(obj => obj.Datetime <= onlineDate)
                    .OrderByDescending(obj => obj.Datetime)
                    .FirstOrDefault();

                if (foundPortfolio != null)
                {
                    // Copies the cumulative pnl from the nearest earlier row and sets the daily
                    // values to zero, so the curve stays flat up to the go-live day.
                    var newPortfolio = PortfolioEntity.Create(
                        strategyId,
                        onlineDate,
                        foundPortfolio.UnrealizedPnl,
                        foundPortfolio.RealizedPnl,
                        foundPortfolio.NetPnl,
                        0,
                        0,
                        0);

                    portfolios.Add(newPortfolio);
                    // Sorted again because the added row was appended at the end.
                    portfolios = [.. portfolios.OrderBy(p => p.Datetime)];
                }
            }
        }

        return portfolios.ToResult();
    }
}
