/*
 * Carries the inputs for a statement over several strategies: optional filters by id list, symbol
 * and date range, paging and sort order, switches for simulated data and cumulative PnL, and the
 * caller's readable strategy ids and admin flag.
 */
using System.Security.Claims;
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Strategies.GetStatement;

public sealed record GetStrategiesStatementQuery(
    string Account,
    string? StrategyIds,
    string? Symbol,
    DateTime? DatetimeGte,
    DateTime? DatetimeLte,
    int? Page,
    int? PageSize,
    string? SortOrder,
    bool IncludeSimulated,
    bool IncludeCumulativePnl,
    IEnumerable<int> ReadableStrategyIds,
    bool IsAdmin) : IQuery<Result<StatementDto>>;
