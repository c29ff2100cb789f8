/*
 * Sets each strategy's recommended flag from its simulated and online performance overviews. It
 * runs only when the configured organization equals one specific value. It first publishes a log
 * event through the mediator, then loads all strategies and both overview sets once and pairs them
 * in memory by strategy id. Strategies without either overview, or with zero trades in either one,
 * keep their current flag. All flag changes are committed together at the end.
 */
using Coravel.Invocable;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.EventLogs.Event;
using System.Linq.Expressions;

namespace StrategyCenter.Core.Domain.Jobs;

public sealed class PerformanceEvaluationJob : IInvocable
{
    private readonly IUnitOfWork _unitOfWork;
    private readonly IMediator _mediator;

    public PerformanceEvaluationJob(IUnitOfWork _unitOfWork, IMediator _mediator)
    {
        this._unitOfWork = _unitOfWork;
        this._mediator = _mediator;
    }


    [AllowAnonymous]
    public async Task Invoke()
    {
        if (!ConfigurationHelper.OrganizationEquals(Organization.Syralor.Name))
        {
            return;
        }

        var log = EventLogEntity.Create(
            UserAccount.Administrator,
            IpAddress.Localhost,
            EventLevel.Info,
            EventName.PerformanceEvaluation,
            RequestId.New(),
            GetType().Name);

        await _mediator.Publish(new CreateLogEvent(log));

        var strategies = await _unitOfWork.StrategyRepository.ListAsync();
        var simulatedOverviews = await _unitOfWork.PerformanceOverviewRepository.ListAsync(
            o => o.Period == OverviewPeriod.Simulated, true);
        var onlineOverviews = await _unitOfWork.PerformanceOverviewRepository.ListAsync(
            o => o.Period == OverviewPeriod.Online, true
        );

        foreach (var strategy in strategies)
        {
            var simulatedOverview = simulatedOverviews.FirstOrDefault(o => o.StrategyId == strategy.Id);
            var onlineOverview = onlineOverviews.FirstOrDefault(o => o.StrategyId == strategy.Id);

            if (simulatedOverview is null || simulatedOverview.NumOfTrades == 0 || onlineOverview is null || onlineOverview.NumOfTrades == 0)
            {
                continue;
            }

            var winPnl = onlineOverview.AvgWin * onlineOverview.NumOfWinTrades;
            var lossPnl = onlineOverview.AvgLoss * onlineOverview.NumOfLossTrades;
            // When lossPnl is zero the check passes outright, which also avoids dividing by zero.
            // Example: an AvgWin of 100 over 10 wins gives 1000, and an AvgLoss of -200 over 20
            // losses gives -4000. The ratio 1000/4000 is 0.25, which is above 0.15, so the check
            // passes.
            var winLossRatioPass = lossPnl == decimal.Zero || (winPnl / Math.Abs(lossPnl)) > 0.15m;
            // The comparison is strict, so a simulated drawdown of exactly 350000 fails.
            var drawdownPass = Math.Abs(simulatedOverview.MaxDrawdown) < 350000;
            // MDD 低於回測兩倍
            var onlineDrawdownPass = Math.Abs(onlineOverview.MaxDrawdown) < Math.Abs(simulatedOverview.MaxDrawdown) * 2;

            // A strategy is recommended only if all three checks pass. Any single failure clears
            // the flag.
            var recommended = winLossRatioPass && drawdownPass && onlineDrawdownPass;
            strategy.SetRecommended(recommended);
        }

        await _unitOfWork.CommitAsync();
    }
}
