/*
 * Scheduled job that rebuilds performance overviews for every stored strategy. It first publishes
 * an event log entry for the run. It then loads all strategies through the unit of work. For each
 * strategy in turn, it asks the performance overview service for that strategy's overviews and
 * upserts them into the overview repository.
 */
using Coravel.Invocable;
using SeldeVia.SharedKernel.Specifications;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Entities.EventLogs.Event;
using StrategyCenter.Core.Domain.Services.Interfaces;

namespace StrategyCenter.Core.Domain.Jobs;

public sealed class CalculatePerformanceOverviewsJob : IInvocable
{
    readonly IPerformanceOverviewService _performanceOverviewService;
    readonly IUnitOfWork _unitOfWork;
    readonly IMediator _mediator;

    public CalculatePerformanceOverviewsJob(IPerformanceOverviewService _performanceOverviewService, IUnitOfWork _unitOfWork, IMediator _mediator)
    {
        this._performanceOverviewService = _performanceOverviewService;
        this._unitOfWork = _unitOfWork;
        this._mediator = _mediator;
    }

    [AllowAnonymous]
    public async Task Invoke()
    {
        // 建立事件紀錄
        var log = EventLogEntity.Create(
            UserAccount.Administrator,
            IpAddress.Localhost,
            EventLevel.Info,
            EventName.CalculatePerformanceOverviews,
            RequestId.New(),
            GetType().Name
        );
        // Published before any calculation, so the run is recorded even when a later step throws.
        await _mediator.Publish(new CreateLogEvent(log));
        
        var strategies = await _unitOfWork.StrategyRepository.ListAsync();
        // An exception for any strategy propagates out of Invoke, so the strategies after it are
        // not processed in that run.
        foreach (var strategy in strategies)
        {
            var overviews = await _performanceOverviewService.GenerateOverviewAsync(strategy);
            await _unitOfWork.PerformanceOverviewRepository.UpsertRange(overviews);
        }
    }
}
