/*
 * Defines the request for a paged list of internal orders: account, strategy and symbol, an
 * optional date window from DatetimeGte to DatetimeLte, page and page size, sort order, status and
 * a read-permission flag.
 */
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;
using SeldeVia.SharedKernel.Monads;
using Microsoft.EntityFrameworkCore;
using System.Linq.Dynamic.Core;

namespace StrategyCenter.Core.UseCases.Orders.List;

public sealed record ListInternalOrdersQuery(
        string Account,
        int StrategyId,
        string Symbol,
        DateTime? DatetimeGte,
        DateTime? DatetimeLte,
        int? Page,
        int? PageSize,
        string? SortOrder,
        string? Status,
        bool HasReadPermission)
    : IQuery<Result<PaginationResult<InternalOrderEntity>>>;
