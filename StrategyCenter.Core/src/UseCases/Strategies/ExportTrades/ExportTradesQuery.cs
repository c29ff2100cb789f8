/*
 * Returns a strategy's trades for export, sorted by the time each position closed. The handler
 * parses the account and asks the strategy service to check read permission and load the strategy.
 * It then calls one of two GetTradesAsync overloads, depending on whether a usable symbol was
 * given. The trades are ordered ascending, or descending when requested.
 */
using SeldeVia.SharedKernel.Monads;
using MediatR;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.UseCases.Common;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases.Strategies.ExportTrades;

/// <summary>
/// HasReadPermission defaults to false, so a caller that omits it passes false to the permission
/// check. IncludeSimulated defaults to true.
/// </summary>
public sealed record ExportTradesQuery(
	string Account,
	int StrategyId,
	string? Symbol,
	DateTime? DatetimeGte,
	DateTime? DatetimeLte,
	string? SortOrder,
	bool IncludeSimulated = true,
	bool HasReadPermission = false
) : IQuery<Result<IEnumerable<Trade>>>;

internal sealed class ExportTradesQueryHandler : IQueryHandler<ExportTradesQuery, Result<IEnumerable<Trade>>>
{
	private readonly ITransactionService _transactionService;
	private readonly IStrategyService _strategyService;

	public ExportTradesQueryHandler(ITransactionService _transactionService, IStrategyService _strategyService)
	{
		this._transactionService = _transactionService;
		this._strategyService = _strategyService;
	}

	[AllowAnonymous]
	public async Task<Result<IEnumerable<Trade>>> Handle(ExportTradesQuery query, CancellationToken cancellationToken)
	{
		var accountResult = UserAccount.From(query.Account);
		if (accountResult.HasError)
		{
			return accountResult.Errors.First().ToResult<IEnumerable<Trade>>();
		}
		var strategyId = Domain.StrategyId.From(query.StrategyId);
		var strategy = await _strategyService.VerifyPermissionAndGetAsync(strategyId, accountResult.Value, query.HasReadPermission, cancellationToken);
		if (strategy.IsNull)
			return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<IEnumerable<Trade>>();

		// A blank or whitespace symbol means no symbol filter. If Symbol.From fails,
		// ValueOrDefault is taken instead of an error, and when that is null the all-symbols query
		// runs.
		var symbol = !string.IsNullOrWhiteSpace(query.Symbol)
			? Symbol.From(query.Symbol).ValueOrDefault
			: null;

		// A missing bound becomes default(DateTime), which is DateTime.MinValue, and that value is
		// passed on to the service.
		var datetimeGte = query.DatetimeGte ?? default;
		var datetimeLte = query.DatetimeLte ?? default;

		IEnumerable<Trade> allTrades;
		if (symbol is not null)
		{
			allTrades = await _transactionService.GetTradesAsync(
				strategyId,
				symbol,
				datetimeGte,
				datetimeLte,
				query.IncludeSimulated,
				false,
				cancellationToken);
		}
		else
		{
			allTrades = await _transactionService.GetTradesAsync(
				strategyId,
				datetimeGte,
				datetimeLte,
				query.IncludeSimulated,
				false,
				cancellationToken);
		}

		// Apply sorting
		IEnumerable<Trade> sortedTrades;
		// Only the exact lowercase string "desc" sorts newest first. Null, "asc", "DESC" or any
		// other value falls back to ascending order.
		if (!string.IsNullOrWhiteSpace(query.SortOrder) && query.SortOrder == "desc")
			sortedTrades = allTrades.OrderByDescending(t => t.ClosePositionDatetime);
		else
			sortedTrades = allTrades.OrderBy(t => t.ClosePositionDatetime);

		// OrderBy and OrderByDescending are deferred, so the sort runs when the caller enumerates
		// the result.
		return sortedTrades.ToResult();
	}
}
