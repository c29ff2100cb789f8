/*
 * Returns one page of position change logs for a single strategy. The handler parses the account
 * and checks access to the strategy, passing the caller's read-permission flag. It then builds a
 * specification from the strategy, the optional symbol, the date bounds and the sort order, and
 * passes it to the repository with the page settings. A blank symbol means no symbol filter, and a
 * symbol that fails to parse falls back to ValueOrDefault instead of returning an error.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.PositionChangeLogs.Specifications;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.PositionChangeLogs.List;

/// <summary>
/// 交易紀錄讀取
/// </summary>
public sealed record ListPositionChangeLogsQuery(string Account, int StrategyId, string? Symbol, DateTime? DatetimeGte, DateTime? DatetimeLte, int? Page, int? PageSize, string? SortOrder, bool HasReadPermission) : IQuery<Result<PaginationResult<PositionChangeLogEntity>>>;

internal sealed class ListPositionChangeLogsQueryHandler(IUnitOfWork _unitOfWork, IStrategyService _strategyService) : IQueryHandler<ListPositionChangeLogsQuery, Result<PaginationResult<PositionChangeLogEntity>>>
{
    [AllowAnonymous]
    public async Task<Result<PaginationResult<PositionChangeLogEntity>>> Handle(ListPositionChangeLogsQuery query, CancellationToken cancellationToken)
    {
        // Value Objects.
        StrategyId strategyId = StrategyId.From(query.StrategyId);

        // A malformed account stops the query before any data access.
        ErrorOr<UserAccount> userAccount = UserAccount.From(query.Account);
        if (userAccount.HasError)
        {
            // The error converts implicitly into a failed Result. Only the first error is
            // returned.
            return userAccount.Errors.First();
        }

        // Verify strategy permission.
        Maybe<StrategyEntity> strategyMaybe = await _strategyService.VerifyPermissionAndGetAsync(strategyId, userAccount.Value, query.HasReadPermission, cancellationToken);
        if (strategyMaybe.IsNull)
        {
            // A null Maybe from the permission check is reported as not found.
            return DomainErrors.Strategy.NotFoundStrategy(strategyId);
        }

        // Value Objects.
        Symbol? symbol = String.IsNullOrWhiteSpace(query.Symbol) ? null : Symbol.From(query.Symbol).ValueOrDefault;

        // Specification.
        ListPositionChangeLogsSpecification spec = new(strategyId, symbol, DateTimeWrapper.HandleDatetimeGte(query.DatetimeGte), DateTimeWrapper.HandleDatetimeLte(query.DatetimeLte), query.SortOrder);

        // Pagination.
        PaginationQuery pageInfo = new(query.Page, query.PageSize);

        // Data.
        return await _unitOfWork.PositionChangeLogRepository.GetPaginationResultAsync(spec, pageInfo, cancellationToken);
    }
}
