/*
 * Turns the string and date filters of a ListEventLogsQuery into a ListEventLogsSpecification and
 * a PaginationQuery, then returns one page of event logs from the repository as a Result. The
 * name, level and account strings are parsed into domain types, and a blank value means no filter.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.EventLogs.Specifications;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.EventLogs.List;

/// <summary>
/// Handler for retrieving paginated event logs.
/// </summary>
internal sealed class ListEventLogsQueryHandler(
    IUnitOfWork _unitOfWork
) : IQueryHandler<ListEventLogsQuery, Result<PaginationResult<EventLogEntity>>>
{
    [AllowAnonymous]
    public async Task<Result<PaginationResult<EventLogEntity>>> Handle(
        ListEventLogsQuery query,
        CancellationToken cancellationToken)
    {
        // The name is matched case-insensitively, and a failed parse gives ValueOrDefault instead
        // of returning an error.
        EventName? eventName = string.IsNullOrWhiteSpace(query.EventName)
            ? null
            : EventName.FromName(query.EventName, ignoreCase: true).ValueOrDefault;

        EventLevel? eventLevel = string.IsNullOrWhiteSpace(query.EventLevel)
            ? null
            : EventLevel.FromName(query.EventLevel, ignoreCase: true).ValueOrDefault;

        // This check uses IsNullOrEmpty rather than IsNullOrWhiteSpace, so a whitespace-only
        // account still reaches UserAccount.From.
        UserAccount? account = string.IsNullOrEmpty(query.Account) ? null : UserAccount.From(query.Account).ValueOrDefault;

        // The date bounds pass through DateTimeWrapper first, while the keyword and sort order go
        // in unchanged.
        var specification = new ListEventLogsSpecification(
            eventName: eventName,
            eventLevel: eventLevel,
            keyword: query.Keyword,
            account: account,
            datetimeGte: DateTimeWrapper.HandleDatetimeGte(query.DatetimeGte),
            datetimeLte: DateTimeWrapper.HandleDatetimeLte(query.DatetimeLte),
            sortOrder: query.SortOrder);

        var paginationQuery = new PaginationQuery(query.Page, query.PageSize);

        return await _unitOfWork.EventLogRepository.GetPaginationResultAsync(specification, paginationQuery, cancellationToken).ToResult();
    }
}
