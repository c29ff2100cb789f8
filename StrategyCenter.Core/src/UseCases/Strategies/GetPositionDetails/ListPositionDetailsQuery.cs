/*
 * Returns one page of position details for a strategy the caller may read. It uses the same
 * account validation and permission-checked lookup as the single-strategy query, then loads every
 * position detail for the strategy. It sorts them in memory by a property chosen at run time and
 * slices out the requested page, reporting totals computed before slicing.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;
using System.ComponentModel;
using System.Security.Claims;

namespace StrategyCenter.Core.UseCases.Strategies.GetPositionDetails;

public sealed record ListPositionDetailsQuery(
    string Account,
    int StrategyId,
    int? Page,
    int? PageSize,
    string? SortOrder,
    string? SortBy,
    bool HasReadPermission) : IQuery<Result<PaginationResult<PositionDetail>>>;

internal sealed class ListPositionDetailsQueryHandler : IQueryHandler<ListPositionDetailsQuery, Result<PaginationResult<PositionDetail>>>
{
    private readonly ITransactionService _transactionService;
    private readonly IStrategyService _strategyService;

    public ListPositionDetailsQueryHandler(ITransactionService _transactionService, IStrategyService _strategyService)
    {
        this._transactionService = _transactionService;
        this._strategyService = _strategyService;
    }

    [AllowAnonymous]
    public async Task<Result<PaginationResult<PositionDetail>>> Handle(ListPositionDetailsQuery query, CancellationToken cancellationToken)
    {
        var accountResult = UserAccount.From(query.Account);
        if (accountResult.HasError)
        {
            return accountResult.Errors.First().ToResult<PaginationResult<PositionDetail>>();
        }

        var strategyId = StrategyId.From(query.StrategyId);

        var strategyMaybe = await _strategyService.VerifyPermissionAndGetAsync(strategyId, accountResult.Value, query.HasReadPermission, cancellationToken);
        if (strategyMaybe.IsNull)
        {
            return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<PaginationResult<PositionDetail>>();
        }

        var list = await _transactionService.ListPositionDetails(strategyId, cancellationToken);

        // A missing sort field falls back to Datetime. Any sort order other than exactly lowercase
        // desc, including DESC, sorts ascending.
        string sortBy = string.IsNullOrWhiteSpace(query.SortBy) ? "Datetime" : query.SortBy;
        string sortOrder = !string.IsNullOrWhiteSpace(query.SortOrder) && query.SortOrder == "desc" ? "desc" : "asc";

        var properties = TypeDescriptor.GetProperties(typeof(PositionDetail));
        // Property names are matched case-insensitively through reflection. An unknown name finds
        // nothing, and the list keeps the order the service returned.
        var propertyDescriptor = properties.Find(sortBy, ignoreCase: true);
        if (propertyDescriptor != null)
        {
            list = sortOrder == "asc" ? list.OrderBy(propertyDescriptor.GetValue).ToList() : list.OrderByDescending(propertyDescriptor.GetValue).ToList();
        }

        PaginationQuery pagination = new(query.Page, query.PageSize);
        int totalCount = list.Count;
        // Counts cover the full sorted list. For example, 45 details with a page size of 20 give
        // ceil(2.25) = 3 pages.
        int totalPages = (int)Math.Ceiling(totalCount / (double)pagination.PageSize);

        // Paging happens in memory after sorting, so all of the strategy's details are loaded on
        // each request.
        list = list.Skip(pagination.SkipCount).Take(pagination.PageSize).ToList();

        return new PaginationResult<PositionDetail>(totalCount, totalPages, pagination.Page, pagination.PageSize, list).ToResult();
    }
}
