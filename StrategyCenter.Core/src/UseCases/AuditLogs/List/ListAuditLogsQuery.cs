/*
 * Lists audit log records one page at a time. The handler turns the optional query fields into a
 * filter specification and a pagination request, then passes both to the audit log repository
 * through the unit of work.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Entities.AuditLogs.Specifications;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.UseCases.Common;
using Microsoft.AspNetCore.Authorization;

namespace StrategyCenter.Core.UseCases.AuditLogs.List;

public sealed record ListAuditLogsQuery(
    string? Action,
    string? TableName,
    DateTime? DatetimeGte,
    DateTime? DatetimeLte,
    int? Page,
    int? PageSize,
    string? SortOrder) : IQuery<Result<PaginationResult<AuditLogEntity>>>;

internal sealed class ListAuditLogsQueryHandler(IUnitOfWork _unitOfWork) : IQueryHandler<ListAuditLogsQuery, Result<PaginationResult<AuditLogEntity>>>
{
    [AllowAnonymous]
    public async Task<Result<PaginationResult<AuditLogEntity>>> Handle(ListAuditLogsQuery query, CancellationToken cancellationToken)
    {
        // A blank action means no action filter; otherwise the name is resolved with FromName and
        // its ValueOrDefault is used. Both date bounds pass through DateTimeWrapper helpers before
        // they reach the specification.
        var specification = new ListAuditLogsSpecification(
            string.IsNullOrWhiteSpace(query.Action) ? default(DataOperationType?) : DataOperationType.FromName(query.Action, true).ValueOrDefault,
            query.TableName,
            DateTimeWrapper.HandleDatetimeGte(query.DatetimeGte),
            DateTimeWrapper.HandleDatetimeLte(query.DatetimeLte),
            query.SortOrder);

        var paginationQuery = new PaginationQuery(query.Page, query.PageSize);
        return await _unitOfWork.AuditLogRepository.GetPaginationResultAsync(specification, paginationQuery, cancellationToken).ToResult();
    }
}
