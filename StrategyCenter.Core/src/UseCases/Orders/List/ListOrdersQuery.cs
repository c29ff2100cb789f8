/*
 * Lists a strategy's orders one page at a time. ListOrdersQuery carries the caller's account, the
 * strategy id, optional symbol, status and date range, paging, sort order and a read-permission
 * flag. Its handler validates the account and checks access to the strategy. It then builds a
 * ListOrdersSpecification from the filters and hands it, with the paging, to OrderRepository.
 * These steps match ListInternalOrdersQueryHandler; only the specification and the repository
 * differ.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.Domain.Specifications;
using StrategyCenter.Core.UseCases.Common;
using Microsoft.AspNetCore.Authorization;

namespace StrategyCenter.Core.UseCases.Orders.List;

public sealed record ListOrdersQuery(
    string Account,
    int StrategyId,
    string? Symbol,
    DateTime? DatetimeGte,
    DateTime? DatetimeLte,
    int? Page,
    int? PageSize,
    string? SortOrder,
    string? Status,
    bool HasReadPermission) :
    IQuery<Result<PaginationResult<OrderEntity>>>;

internal sealed class ListOrdersQueryHandler : IQueryHandler<ListOrdersQuery, Result<PaginationResult<OrderEntity>>>
{
    private IUnitOfWork _unitOfWork;
    private readonly IStrategyService _strategyService;

    public ListOrdersQueryHandler(IUnitOfWork _unitOfWork, IStrategyService _strategyService)
    {
        this._unitOfWork = _unitOfWork;
        this._strategyService = _strategyService;
    }

    [AllowAnonymous]
    public async Task<Result<PaginationResult<OrderEntity>>> Handle(ListOrdersQuery query, CancellationToken cancellationToken)
    {
        var strategyId = StrategyId.From(query.StrategyId);

        var accountResult = UserAccount.From(query.Account);
        // Only the first account validation error is returned to the caller.
        if (accountResult.HasError)
            return accountResult.Errors.First().ToResult<PaginationResult<OrderEntity>>();
        var account = accountResult.Value;

        // HasReadPermission is passed through to the strategy service. Any null result is reported
        // as a not-found strategy, whatever caused it.
        var strategy = await _strategyService.VerifyPermissionAndGetAsync(strategyId, account, query.HasReadPermission, cancellationToken);
        if (strategy.IsNull)
            return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<PaginationResult<OrderEntity>>();

        // Blank symbol or status strings become null. Non-blank strings that fail to parse are not
        // rejected here; their ValueOrDefault is used.
        var symbol = string.IsNullOrWhiteSpace(query.Symbol) ? null : Symbol.From(query.Symbol).ValueOrDefault;

        var status = string.IsNullOrWhiteSpace(query.Status) ? null : OrderStatus.FromName(query.Status, ignoreCase: true).ValueOrDefault;

        var specification = new ListOrdersSpecification(
            strategyId: strategyId,
            datetimeGte: DateTimeWrapper.HandleDatetimeGte(query.DatetimeGte),
            datetimeLte: DateTimeWrapper.HandleDatetimeLte(query.DatetimeLte),
            symbol: symbol,
            status: status,
            sortOrder: query.SortOrder);

        // A null Page or PageSize is left to PaginationQuery to handle.
        var paginationQuery = new PaginationQuery(query.Page, query.PageSize);

        // ToResult wraps the repository's paginated output in the handler's Result type.
        return await _unitOfWork.OrderRepository
            .GetPaginationResultAsync(specification, paginationQuery, cancellationToken)
            .ToResult();
    }
}
