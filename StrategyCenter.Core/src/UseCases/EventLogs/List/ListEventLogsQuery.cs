using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.UseCases.Common;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.UseCases.EventLogs.List;

/// <summary>
/// Query to list paginated event logs with optional filtering.
/// </summary>
public sealed record ListEventLogsQuery(
    string? Account = null,
    string? EventLevel = null,
    string? EventName = null,
    string? Keyword = null,
    DateTime? DatetimeGte = null,
    DateTime? DatetimeLte = null,
    int? Page = null,
    int? PageSize = null,
    string? SortOrder = null)
    : IQuery<Result<PaginationResult<EventLogEntity>>>;
