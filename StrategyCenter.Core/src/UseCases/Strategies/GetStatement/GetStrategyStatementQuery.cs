/*
 * Request for a single strategy's statement: the account, strategy id, optional symbol and date
 * window, paging and sort options, the simulated and cumulative-PnL flags, and the caller's read
 * permission.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Strategies.GetStatement;

public sealed record GetStrategyStatementQuery(
    string Account,
    int StrategyId,
    string? Symbol,
    DateTime? DatetimeGte,
    DateTime? DatetimeLte,
    int? Page,
    int? PageSize,
    string? SortOrder,
    bool IncludeSimulated,
    bool IncludeCumulativePnl,
    bool HasReadPermission) : IQuery<Result<StatementDto>>;
