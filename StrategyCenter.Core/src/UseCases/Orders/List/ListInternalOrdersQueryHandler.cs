/*
 * Lists a strategy's internal orders one page at a time. The handler first validates the query's
 * account, then checks access to the strategy through the strategy service. It then folds the
 * optional symbol, status and date filters into a ListInternalOrdersSpecification. Finally,
 * InternalOrderRepository applies that specification with the requested page. Validation and
 * access failures come back as error results.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.InternalOrders.Specifications;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;
using Microsoft.AspNetCore.Authorization;

namespace StrategyCenter.Core.UseCases.Orders.List;

internal sealed class ListInternalOrdersQueryHandler : IQueryHandler<ListInternalOrdersQuery, Result<PaginationResult<InternalOrderEntity>>>
{
    private IUnitOfWork _unitOfWork;
    private readonly IStrategyService _strategyService;

    public ListInternalOrdersQueryHandler(IUnitOfWork _unitOfWork, IStrategyService _strategyService)
    {
        this._unitOfWork = _unitOfWork;
        this._strategyService = _strategyService;
    }

    [AllowAnonymous]
    public async Task<Result<PaginationResult<InternalOrderEntity>>> Handle(ListInternalOrdersQuery query, CancellationToken cancellationToken)
    {
        var strategyId = StrategyId.From(query.StrategyId);

        var accountResult = UserAccount.From(query.Account);
        // Only the first error from UserAccount.From is returned; any others are dropped.
        if (accountResult.HasError)
            return accountResult.Errors.First().ToResult<PaginationResult<InternalOrderEntity>>();
        var account = accountResult.Value;

        var strategy = await _strategyService.VerifyPermissionAndGetAsync(strategyId, account, query.HasReadPermission, cancellationToken);
        // The strategy itself is not used later; a null from the permission check stops the query
        // with a not-found error for this id.
        if (strategy.IsNull)
            return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<PaginationResult<InternalOrderEntity>>();

        // A blank or whitespace symbol becomes null. A non-blank value that Symbol.From rejects is
        // not reported as an error; its ValueOrDefault is used instead.
        var symbol = string.IsNullOrWhiteSpace(query.Symbol) ? null : Symbol.From(query.Symbol).ValueOrDefault;

        // Status names match case-insensitively and follow the same rule: blank becomes null, and
        // a rejected name is not reported.
        var status = string.IsNullOrWhiteSpace(query.Status) ? null : OrderStatus.FromName(query.Status, ignoreCase: true).ValueOrDefault;

        // Both date bounds pass through DateTimeWrapper before they reach the specification.
        var specification = new ListInternalOrdersSpecification(
            strategyId: strategyId,
            datetimeGte: DateTimeWrapper.HandleDatetimeGte(query.DatetimeGte),
            datetimeLte: DateTimeWrapper.HandleDatetimeLte(query.DatetimeLte),
            symbol: symbol,
            status: status,
            sortOrder: query.SortOrder);

        // Page and PageSize may be null; they go to PaginationQuery unchanged.
        var paginationQuery = new PaginationQuery(query.Page, query.PageSize);

        return await _unitOfWork.InternalOrderRepository
            .GetPaginationResultAsync(specification, paginationQuery, cancellationToken)
            .ToResult();
    }
}
