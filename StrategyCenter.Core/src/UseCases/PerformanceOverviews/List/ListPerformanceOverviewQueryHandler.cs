/*
 * Answers a paged request for performance overviews. It resolves the requested period by name,
 * then builds one of two specifications: an admin one, or one that also carries the strategy ids
 * the account can reach. It orders the resulting query and lets the repository cut the requested
 * page from that ordered set. The handler keeps only its two injected services as state, and Sort
 * picks at most one ordering branch from the column name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.PerformanceOverviews.Specifications;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;
using MediatR;
using Microsoft.AspNetCore.Authorization;

namespace StrategyCenter.Core.UseCases.PerformanceOverviews.List;

/// <summary>
/// Results are wrapped in Result, so a bad period goes back to the caller as a domain error rather
/// than an exception.
/// </summary>
internal sealed class ListPerformanceOverviewQueryHandler : IQueryHandler<ListPerformanceOverviewsQuery, Result<PaginationResult<PerformanceOverviewEntity>>>
{
    private readonly IUnitOfWork _unitOfWork;
    private readonly IUserService _userService;

    /// <summary>
    /// The parameters share the fields' names, so the this. prefix is what assigns the fields;
    /// without it each parameter would be assigned to itself.
    /// </summary>
    public ListPerformanceOverviewQueryHandler(IUnitOfWork _unitOfWork, IUserService _userService)
    {
        this._unitOfWork = _unitOfWork;
        this._userService = _userService;
    }

    [AllowAnonymous]
    public async Task<Result<PaginationResult<PerformanceOverviewEntity>>> Handle(ListPerformanceOverviewsQuery query, CancellationToken cancellationToken)
    {
        // Period arrives as a name; if no OverviewPeriod matches it, the maybe is null and the
        // request ends here with InvalidOverviewPeriod before any query is built.
        var maybePeriod = Enumeration<OverviewPeriod, int>.FromName(query.Period, true);
        if (maybePeriod.IsNull)
            return DomainErrors.PerformanceOverview.InvalidOverviewPeriod().ToResult<PaginationResult<PerformanceOverviewEntity>>();

        // A null, empty or whitespace Account gives a null userAccount; otherwise the
        // ValueOrDefault of UserAccount.From is passed on as is to either specification.
        var userAccount = string.IsNullOrWhiteSpace(query.Account) ? null : UserAccount.From(query.Account).ValueOrDefault;

        IQueryable<PerformanceOverviewEntity> queryable;

        // IsAdmin is read from the query itself; the admin branch neither calls the user service
        // nor passes accessible strategy ids.
        if (query.IsAdmin)
        {
            var specification = new AdminListPerformanceOverviewsSpecification(maybePeriod.Value, userAccount, query.SymbolRoot, query.Tag, query.StrategyIds, query.StrategyName, query.WinRateGte, query.WinRateLte, query.TotalPnlGte, query.TotalPnlLte, query.AvgPnlGte, query.AvgPnlLte, query.AvgWinGte, query.AvgWinLte, query.AvgLossGte, query.AvgLossLte, query.MaxTotalProfitGte, query.MaxTotalProfitLte, query.MaxTotalLossGte, query.MaxTotalLossLte, query.MaxDrawdownGte, query.MaxDrawdownLte, query.DrawdownGte, query.DrawdownLte, query.ProfitFactorGte, query.ProfitFactorLte, query.ReturnOnInvestmentGte, query.ReturnOnInvestmentLte, query.MaxDrawdownRatioGte, query.MaxDrawdownRatioLte);

            queryable = _unitOfWork.PerformanceOverviewRepository.GetQueryable(specification);
        }
        else
        {
            // With no account, the user service is not called and the specification receives an
            // empty id list instead.
            IEnumerable<StrategyId> accessibleStrategyIds = userAccount is null ? Array.Empty<StrategyId>() : await _userService.GetAccessibleStrategyIdsAsync(userAccount);
            var specification = new ListPerformanceOverviewsSpecification(maybePeriod.Value, userAccount, query.SymbolRoot, query.Tag, query.StrategyIds, query.StrategyName, accessibleStrategyIds, query.WinRateGte, query.WinRateLte, query.TotalPnlGte, query.TotalPnlLte, query.AvgPnlGte, query.AvgPnlLte, query.AvgWinGte, query.AvgWinLte, query.AvgLossGte, query.AvgLossLte, query.MaxTotalProfitGte, query.MaxTotalProfitLte, query.MaxTotalLossGte, query.MaxTotalLossLte, query.MaxDrawdownGte, query.MaxDrawdownLte, query.DrawdownGte, query.DrawdownLte, query.ProfitFactorGte, query.ProfitFactorLte, query.ReturnOnInvestmentGte, query.ReturnOnInvestmentLte, query.MaxDrawdownRatioGte, query.MaxDrawdownRatioLte);

            queryable = _unitOfWork.PerformanceOverviewRepository.GetQueryable(specification);
        }

        // A missing or blank SortBy falls back to "WinRate", which then goes through the same
        // branches in Sort as any caller-given name.
        var sortColumn = string.IsNullOrWhiteSpace(query.SortBy) ? "WinRate" : query.SortBy;
        // Only the exact lowercase "desc" sorts descending; "DESC" or "Desc" becomes "asc", so
        // Sort only ever sees these two values.
        var sortOrder = !string.IsNullOrWhiteSpace(query.SortOrder) && query.SortOrder == "desc" ? "desc" : "asc";

        // Ordering is applied before paging, so each page is a slice of the sorted set and not a
        // sorted slice.
        queryable = Sort(queryable, sortColumn, sortOrder);

        var paginationQuery = new PaginationQuery(query.Page, query.PageSize);

        // The repository applies Page and PageSize to the ordered queryable, and its result is
        // wrapped as a successful Result.
        return await _unitOfWork.PerformanceOverviewRepository.GetPaginationResultAsync(queryable, paginationQuery, cancellationToken).ToResult();
    }

    /// <summary>
    /// Branch order matters: "recommended" is checked first, then any entity property name, then
    /// the fixed strategy and log columns. A name matching no branch returns the query unordered.
    /// The fixed names compare case-insensitively.
    /// </summary>
    private static IQueryable<PerformanceOverviewEntity> Sort(IQueryable<PerformanceOverviewEntity> queryable, string sortColumn, string sortOrder)
    {
        if (sortColumn.Equals("recommended", StringComparison.CurrentCultureIgnoreCase))
        {
            // For the Evtavik organization, "recommended" orders by return on investment. For
            // every other organization it orders by the strategy's Recommended flag.
            queryable = ConfigurationHelper.OrganizationEquals(Organization.Evtavik.Name)
                ? queryable.OrderBy($"ReturnOnInvestment {sortOrder}")
                : sortOrder == "asc" ? queryable.OrderBy(o => o.Strategy.Recommended) : queryable.OrderByDescending(o => o.Strategy.Recommended);
        }
        else if (Extension.HasProperty(typeof(PerformanceOverviewEntity), sortColumn))
        {
            // sortColumn only reaches this Dynamic LINQ string after HasProperty accepted it. For
            // example, "WinRate" with "desc" becomes OrderBy("WinRate desc").
            queryable = queryable.OrderBy($"{sortColumn} {sortOrder}");
        }
        else if (sortColumn.Equals("previousposition", StringComparison.CurrentCultureIgnoreCase))
        {
            // The first key groups by whether the strategy has any position change logs: with asc,
            // strategies without logs (false) come first, and with desc they come last. The second
            // key is the PreviousPosition of the log with the latest Datetime.
            queryable = sortOrder == "asc"
                ? queryable.OrderBy(o => o.Strategy.PositionChangeLogs.Any()).ThenBy(o => o.Strategy.PositionChangeLogs.OrderByDescending(p => p.Datetime).Select(p => p.PreviousPosition).FirstOrDefault())
                : queryable.OrderByDescending(o => o.Strategy.PositionChangeLogs.Any()).ThenByDescending(o => o.Strategy.PositionChangeLogs.OrderByDescending(p => p.Datetime).Select(p => p.PreviousPosition).FirstOrDefault());
        }
        else if (sortColumn.Equals("currentposition", StringComparison.CurrentCultureIgnoreCase))
        {
            // Same two-key pattern as previousposition, but the second key is the CurrentPosition
            // of the newest log.
            queryable = sortOrder == "asc"
                ? queryable.OrderBy(o => o.Strategy.PositionChangeLogs.Any()).ThenBy(o => o.Strategy.PositionChangeLogs.OrderByDescending(p => p.Datetime).Select(p => p.CurrentPosition).FirstOrDefault())
                : queryable.OrderByDescending(o => o.Strategy.PositionChangeLogs.Any()).ThenByDescending(o => o.Strategy.PositionChangeLogs.OrderByDescending(p => p.Datetime).Select(p => p.CurrentPosition).FirstOrDefault());
        }
        else if (sortColumn.Equals("datetime", StringComparison.CurrentCultureIgnoreCase))
        {
            // Here the second key is the newest log Datetime itself, taken with Max instead of
            // ordering the logs.
            queryable = sortOrder == "asc"
                ? queryable.OrderBy(o => o.Strategy.PositionChangeLogs.Any()).ThenBy(o => o.Strategy.PositionChangeLogs.Max(p => p.Datetime))
                : queryable.OrderByDescending(o => o.Strategy.PositionChangeLogs.Any()).ThenByDescending(o => o.Strategy.PositionChangeLogs.Max(p => p.Datetime));
        }
        else if (sortColumn.Equals("symbol", StringComparison.CurrentCultureIgnoreCase))
        {
            // Same two-key pattern; the second key is the Symbol of the newest log.
            queryable = sortOrder == "asc"
                ? queryable.OrderBy(o => o.Strategy.PositionChangeLogs.Any()).ThenBy(o => o.Strategy.PositionChangeLogs.OrderByDescending(o => o.Datetime).Select(o => o.Symbol).FirstOrDefault())
                : queryable.OrderByDescending(o => o.Strategy.PositionChangeLogs.Any()).ThenByDescending(o => o.Strategy.PositionChangeLogs.OrderByDescending(o => o.Datetime).Select(o => o.Symbol).FirstOrDefault());
        }
        else if (sortColumn.Equals("strategyName", StringComparison.CurrentCultureIgnoreCase))
        {
            // This and the following branches sort on a single field of the related strategy,
            // without the logs-present key.
            queryable = sortOrder == "asc" ? queryable.OrderBy(o => o.Strategy.Name) : queryable.OrderByDescending(o => o.Strategy.Name);
        }
        else if (sortColumn.Equals("strategyDisplayName", StringComparison.CurrentCultureIgnoreCase))
        {
            queryable = sortOrder == "asc" ? queryable.OrderBy(o => o.Strategy.DisplayName) : queryable.OrderByDescending(o => o.Strategy.DisplayName);
        }
        else if (sortColumn.Equals("account", StringComparison.CurrentCultureIgnoreCase))
        {
            queryable = sortOrder == "asc" ? queryable.OrderBy(o => o.Strategy.UserAccount) : queryable.OrderByDescending(o => o.Strategy.UserAccount);
        }
        else if (sortColumn.Equals("symbolRoot", StringComparison.CurrentCultureIgnoreCase))
        {
            queryable = sortOrder == "asc" ? queryable.OrderBy(o => o.Strategy.SymbolRoot) : queryable.OrderByDescending(o => o.Strategy.SymbolRoot);
        }

        // When no branch matched, this is the query exactly as the specification built it.
        return queryable;
    }
}
