/*
 * Builds the statement for one strategy. It validates the account and asks the strategy service to
 * check permission and load the strategy, returning a not-found error when nothing comes back. It
 * then fetches the strategy's trades, optionally filtered by symbol, and computes statistics
 * against that strategy's initial capital before sorting and paging.
 */
using SeldeVia.SharedKernel.Monads;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Strategies.GetStatement;

internal sealed class GetStrategyStatementQueryHandler(
    IStrategyService _strategyService,
    ITransactionService _transactionService) : IQueryHandler<GetStrategyStatementQuery, Result<StatementDto>>
{
    [AllowAnonymous]
    public async Task<Result<StatementDto>> Handle(GetStrategyStatementQuery query, CancellationToken cancellationToken)
    {
        var strategyId = StrategyId.From(query.StrategyId);

        var getUserAccountResult = UserAccount.From(query.Account);
        if (getUserAccountResult.HasError)
        {
            return getUserAccountResult.Errors.First().ToResult<StatementDto>();
        }

        // The caller's read permission is passed straight through; unlike the multi-strategy
        // handler, an empty result is an error rather than skipped.
        var strategyMaybe = await _strategyService.VerifyPermissionAndGetAsync(strategyId, getUserAccountResult.Value, query.HasReadPermission, cancellationToken);
        if (strategyMaybe.IsNull)
        {
            return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<StatementDto>();
        }

        var symbol = !string.IsNullOrWhiteSpace(query.Symbol) ? Symbol.From(query.Symbol).ValueOrDefault : null;
        var datetimeGte = query.DatetimeGte.GetValueOrDefault();
        // The upper bound is used as given, without the adjustment the combined handler applies.
        var datetimeLte = query.DatetimeLte.GetValueOrDefault();
        // Running PnL here comes from the transaction service through the cumulative flag, not
        // from this handler.
        var trades = symbol is not null ?
            await _transactionService.GetTradesAsync(strategyId, symbol, datetimeGte, datetimeLte, query.IncludeSimulated, query.IncludeCumulativePnl, cancellationToken) : 
            await _transactionService.GetTradesAsync(strategyId, datetimeGte, datetimeLte, query.IncludeSimulated, query.IncludeCumulativePnl, cancellationToken);

        var pagination = new PaginationQuery(query.Page, query.PageSize);
        // The count is taken before paging, so it reflects every matching trade.
        var totalItems = trades.Count();
        var totalPages = (int)Math.Ceiling((double)totalItems / pagination.PageSize);

        // Statistics use the full trade set, not just the returned page.
        var tradeStatistics = TradeStatistics.FromTrades(trades, strategyMaybe.Value.InitialCapital);

        // Only the exact value "desc" sorts newest first; any other value sorts ascending.
        if (!string.IsNullOrWhiteSpace(query.SortOrder) && query.SortOrder == "desc")
        {
            trades = trades.OrderByDescending(t => t.ClosePositionDatetime);
        }
        else
        {
            trades = trades.OrderBy(t => t.ClosePositionDatetime);
        }
        
        // For example, page 2 with a page size of 10 skips 10 trades and takes the next 10.
        trades = trades.Skip(pagination.SkipCount).Take(pagination.PageSize);

        var paginationResult = new PaginationResult<Trade>(totalItems, totalPages, pagination.Page, pagination.PageSize, trades);
        return new StatementDto(paginationResult, tradeStatistics).ToResult();
    }
}
