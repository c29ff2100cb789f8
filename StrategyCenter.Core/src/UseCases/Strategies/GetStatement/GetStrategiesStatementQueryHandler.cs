/*
 * Builds one combined trade statement for up to ten strategies. It validates the account, checks
 * read access and loads trades for each strategy, and sums their initial capital. It can also
 * compute a running PnL across the merged trades. Statistics are then computed on the whole set
 * before the trades are sorted and one page is sliced out, so the totals and statistics cover
 * every trade in the window while only the requested page is returned.
 */
using SeldeVia.SharedKernel.Monads;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Strategies.GetStatement;

internal sealed class GetStrategiesStatementQueryHandler(
    IStrategyService _strategyService,
    ITransactionService _transactionService) : IQueryHandler<GetStrategiesStatementQuery, Result<StatementDto>>
{
    [AllowAnonymous]
    public async Task<Result<StatementDto>> Handle(GetStrategiesStatementQuery query, CancellationToken cancellationToken)
    {
        var symbol = string.IsNullOrWhiteSpace(query.Symbol) ? null : Symbol.From(query.Symbol).ValueOrDefault;
        var datetimeGte = query.DatetimeGte.GetValueOrDefault();
        var datetimeLte = DateTimeWrapper.HandleDatetimeLte(query.DatetimeLte.GetValueOrDefault());
        // With cumulative PnL, trades are fetched from the earliest possible time so the running
        // sum includes history before the requested window.
        var queryDatetimeGte = query.IncludeCumulativePnl ? DateTimeWrapper.MinValue : datetimeGte;

        var trades = new List<Trade>();
        decimal initialCapital = default;

        var strategyIds = StrategyId.ParseFromString(query.StrategyIds);
        // Up to ten ids are accepted; an eleventh gives an error before any strategy is loaded.
        if (strategyIds.Count >10)
        {
            return DomainErrors.Strategy.ReachedMaxNumberOfStrategyGroup().ToResult<StatementDto>();
        }

        var getUserAccountResult = UserAccount.From(query.Account);
        if (getUserAccountResult.HasError)
        {
            return getUserAccountResult.Errors.First().ToResult<StatementDto>();
        }
        foreach (var strategyId in strategyIds)
        {
            // Access is granted for admins or for ids in the caller's readable list.
            var isReadable = query.IsAdmin || query.ReadableStrategyIds.Contains(strategyId.Value);
            var strategyResult = await _strategyService.VerifyPermissionAndGetAsync(strategyId, getUserAccountResult.Value, isReadable, cancellationToken);
            // A strategy that comes back empty is skipped without an error and adds no capital or
            // trades.
            if (!strategyResult.IsNull)
            {
                initialCapital += strategyResult.Value.InitialCapital;
                // The cumulative flag is passed as false here because the running total is
                // computed below across all strategies together.
                var strategyTrades = symbol is not null ?
                    await _transactionService.GetTradesAsync(strategyId, symbol, queryDatetimeGte, datetimeLte, query.IncludeSimulated, false, cancellationToken) :
                    await _transactionService.GetTradesAsync(strategyId, queryDatetimeGte, datetimeLte, query.IncludeSimulated, false, cancellationToken);
                trades.AddRange(strategyTrades);
            }
        }

        if (query.IncludeCumulativePnl)
        {
            // Sorting ascending by close time makes the running sum chronological across the
            // merged strategies, e.g. PnL 5, -2, 3 gives 5, 3, 6.
            trades = [.. trades.OrderBy(t => t.ClosePositionDatetime)];
            decimal cumulativePnl = default;
            foreach (var trade in trades)
            {
                cumulativePnl += trade.Pnl;
                trade.CumulativePnl = cumulativePnl;
            }
            // The trades are trimmed back to the requested window, but each trade keeps a
            // cumulative value that includes the earlier trades.
            trades = [.. trades.Where(x => x.ClosePositionDatetime >= datetimeGte && x.ClosePositionDatetime <= datetimeLte)];
        }

        var pagination = new PaginationQuery(query.Page, query.PageSize);
        var totalItems = trades.Count;
        // For example, 25 trades with a page size of 10 give 3 pages.
        var totalPages = (int)Math.Ceiling((double)totalItems / pagination.PageSize);

        var tradeStatistics = TradeStatistics.FromTrades(trades, initialCapital);

        // Only the exact value "desc" sorts newest first; any other value sorts ascending.
        if (!string.IsNullOrWhiteSpace(query.SortOrder) && query.SortOrder == "desc")
        {
            trades = [.. trades.OrderByDescending(t => t.ClosePositionDatetime)];
        }
        else
        {
            trades = [.. trades.OrderBy(t => t.ClosePositionDatetime)];
        }

        trades = [.. trades.Skip(pagination.SkipCount).Take(pagination.PageSize)];

        var paginationResult = new PaginationResult<Trade>(totalItems, totalPages, pagination.Page, pagination.PageSize, trades);
        return new StatementDto(paginationResult, tradeStatistics).ToResult();
    }
}
