using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.PerformanceOverviews.List;

/// <summary>
/// The ranking screen: one period's overviews, filtered by strategy fields and by ranges of each
/// figure (null bounds are not applied), sorted by any overview column and paged.
/// </summary>
public sealed record ListPerformanceOverviewsQuery(
    string Period,
    string? Account,
    bool IsAdmin,
    string? SymbolRoot,
    string? Tag,
    string? StrategyIds,
    string? StrategyName,
    decimal? WinRateGte,
    decimal? WinRateLte,
    decimal? TotalPnlGte,
    decimal? TotalPnlLte,
    decimal? AvgPnlGte,
    decimal? AvgPnlLte,
    decimal? AvgWinGte,
    decimal? AvgWinLte,
    decimal? AvgLossGte,
    decimal? AvgLossLte,
    decimal? MaxTotalProfitGte,
    decimal? MaxTotalProfitLte,
    decimal? MaxTotalLossGte,
    decimal? MaxTotalLossLte,
    decimal? MaxDrawdownGte,
    decimal? MaxDrawdownLte,
    decimal? DrawdownGte,
    decimal? DrawdownLte,
    decimal? ProfitFactorGte,
    decimal? ProfitFactorLte,
    decimal? ReturnOnInvestmentGte,
    decimal? ReturnOnInvestmentLte,
    decimal? MaxDrawdownRatioGte,
    decimal? MaxDrawdownRatioLte,
    string? SortBy,
    string? SortOrder,
    int? Page,
    int? PageSize) : IQuery<Result<PaginationResult<PerformanceOverviewEntity>>>;
