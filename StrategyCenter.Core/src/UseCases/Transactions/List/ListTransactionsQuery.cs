/*
 * Lists one strategy's transactions as a page of results. The handler validates the account and
 * asks the strategy service to check access and load the strategy. It then filters by strategy,
 * date range, optional symbol and the simulated flag, and sorts by time with Id as tie-breaker. It
 * counts the filtered rows before applying skip and take, so the total covers every match rather
 * than one page. Validation failures return the first error as a failed result.
 */
using SeldeVia.SharedKernel.Monads;

using MediatR;

using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;

using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Transactions.List;

public sealed record ListTransactionsQuery(
    string Account,
    int StrategyId,
    string Symbol,
    DateTime? DatetimeGte,
    DateTime? DatetimeLte,
    bool? IncludedSimulated,
    int? Page,
    int? PageSize,
    string SortOrder,
    bool HasReadPermission) : IQuery<Result<PaginationResult<TransactionEntity>>>;

internal sealed class ListTransactionsQueryHandler(IUnitOfWork _unitOfWork, IStrategyService _strategyService)
    : IQueryHandler<ListTransactionsQuery, Result<PaginationResult<TransactionEntity>>>
{
    [AllowAnonymous]
    public async Task<Result<PaginationResult<TransactionEntity>>> Handle(
        ListTransactionsQuery query,
        CancellationToken cancellationToken)
    {
        var strategyId = StrategyId.From(query.StrategyId);

        // The account is parsed first because the strategy service needs the validated account
        // value.
        var accountResult = UserAccount.From(query.Account);
        if (accountResult.HasError)
        {
            return accountResult.Errors.First().ToResult<PaginationResult<TransactionEntity>>();
        }

        var strategyResult = await _strategyService.VerifyPermissionAndGetAsync(
            strategyId,
            accountResult.Value,
            query.HasReadPermission,
            cancellationToken);

        // Any null result from the service is reported as a not-found error for this strategy id.
        if (strategyResult.IsNull)
        {
            return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<PaginationResult<TransactionEntity>>();
        }

        var queryable = _unitOfWork.TransactionRepository
            .GetQueryable()
            .Where(t => t.StrategyId == strategyId
                && t.Datetime >= query.DatetimeGte.HandleDatetimeGte()
                && t.Datetime <= query.DatetimeLte.HandleDatetimeLte());

        // A blank or whitespace symbol means no symbol filter, while a non-blank one that fails
        // parsing ends the request.
        if (!string.IsNullOrWhiteSpace(query.Symbol))
        {
            var symbol = Symbol.From(query.Symbol);
            if (symbol.HasError)
            {
                return symbol.Errors.First().ToResult<PaginationResult<TransactionEntity>>();
            }

            queryable = queryable.Where(o => o.Symbol == symbol.Value);
        }

        // Null counts as false, so simulated rows appear only when explicitly requested.
        if (query.IncludedSimulated is null or false)
        {
            queryable = queryable.Where(t => t.Simulated == false);
        }

        // Only the exact lowercase "desc" sorts newest first, and any other value, including
        // "DESC", sorts ascending. Id breaks ties so rows with equal timestamps keep a fixed order
        // across pages.
        queryable = !string.IsNullOrWhiteSpace(query.SortOrder) && query.SortOrder == "desc"
            ? queryable.OrderByDescending(t => t.Datetime)
                .ThenByDescending(t => t.Id)
            : queryable.OrderBy(t => t.Datetime)
                .ThenBy(t => t.Id);

        var paginationQuery = new PaginationQuery(query.Page, query.PageSize);
        var totalCount = await queryable.CountAsync(cancellationToken);
        // For example, 45 matches with a page size of 20 gives ceil(2.25), which is 3 pages.
        var totalPages = (int)Math.Ceiling(totalCount / (double)paginationQuery.PageSize);

        queryable = queryable
            .Skip(paginationQuery.SkipCount)
            .Take(paginationQuery.PageSize);

        var entities = await queryable.ToListAsync(cancellationToken);

        return new PaginationResult<TransactionEntity>(
            totalCount,
            totalPages,
            paginationQuery.Page,
            paginationQuery.PageSize,
            entities).ToResult();
    }
}
