/*
 * Builds a comparison between a strategy's simulated and online performance. The handler validates
 * the account, asks the strategy service to check permission and load the strategy, and then
 * fetches the simulated and online overviews from the unit of work's repository. Each step stops
 * at the first failure and returns that error as the result. On success, both sets of trade
 * statistics and their difference are returned together.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.PerformanceOverviews.Specifications;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.PerformanceOverviews.PerformanceComparision;

public sealed record PerformanceComparisonQuery(
    string Account,
    int StrategyId,
    bool HasReadPermission
) : IQuery<Result<PerformanceComparison>>;


internal sealed class PerformanceComparisonQueryHandler
    : IQueryHandler<PerformanceComparisonQuery, Result<PerformanceComparison>>
{
    private IUnitOfWork _unitOfWork;
    private readonly IStrategyService _strategyService;

    public PerformanceComparisonQueryHandler(
        IUnitOfWork _unitOfWork,
        IStrategyService _strategyService)
    {
        this._unitOfWork = _unitOfWork;
        this._strategyService = _strategyService;
    }

    [AllowAnonymous]
    public async Task<Result<PerformanceComparison>> Handle(
        PerformanceComparisonQuery query,
        CancellationToken cancellationToken)
    {
        var accountResult = UserAccount.From(query.Account);
        if (accountResult.HasError)
        {
            // Only the first validation error is passed back, even if parsing the account produced
            // several.
            return accountResult.Errors.First().ToResult<PerformanceComparison>();
        }

        var strategyId = StrategyId.From(query.StrategyId);

        // The caller-supplied read-permission flag is passed straight to the service. Any null the
        // service returns is reported as a not-found strategy error.
        var strategy = await _strategyService.VerifyPermissionAndGetAsync(
            strategyId,
            accountResult.Value,
            query.HasReadPermission,
            cancellationToken: cancellationToken);

        if (strategy.IsNull)
        {
            return DomainErrors.Strategy.NotFoundStrategy(strategyId)
                .ToResult<PerformanceComparison>();
        }

        // Both overview lookups include the strategy.
        var simulatedSpec = new GetPerformanceOverviewSpecification(
            strategyId,
            OverviewPeriod.Simulated,
            includeRelationships: true);

        var maybeSimulatedOverview = await _unitOfWork.PerformanceOverviewRepository
            .FirstOrDefaultAsync(simulatedSpec, cancellationToken);

        // The simulated overview is checked before the online lookup runs. If both overviews are
        // missing, only the simulated error is returned and the second query never executes.
        if (maybeSimulatedOverview.IsNull)
        {
            return DomainErrors.PerformanceOverview.NotFoundOverview(strategyId, OverviewPeriod.Simulated)
                .ToResult<PerformanceComparison>();
        }

        var onlineSpec = new GetPerformanceOverviewSpecification(
            strategyId,
            OverviewPeriod.Online,
            includeRelationships: true);

        var maybeOnlineOverview = await _unitOfWork.PerformanceOverviewRepository
            .FirstOrDefaultAsync(onlineSpec, cancellationToken);

        if (maybeOnlineOverview.IsNull)
        {
            return DomainErrors.PerformanceOverview.NotFoundOverview(strategyId, OverviewPeriod.Online)
                .ToResult<PerformanceComparison>();
        }

        var simulatedStats = TradeStatistics.FromPerformanceOverview(maybeSimulatedOverview.Value);
        var onlineStats = TradeStatistics.FromPerformanceOverview(maybeOnlineOverview.Value);
        // The operand order sets the sign of the difference: online minus simulated, not the
        // reverse.
        var statisticsDiff = onlineStats - simulatedStats;

        return new PerformanceComparison(simulatedStats, onlineStats, statisticsDiff).ToResult();
    }
}
