/*
 * Reacts to a strategy-created event. It asks the performance overview service to generate
 * overview records for the new strategy, then upserts them into the overview repository. The
 * generation must finish before the upsert starts, because the upsert writes the generated
 * records.
 */
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.Strategys.Events;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Strategies.Create;

using Microsoft.AspNetCore.Authorization;

internal sealed class StrategyCreatedEventHandler(IUnitOfWork _unitOfWork, IPerformanceOverviewService _performanceOverviewService) : IDomainEventHandler<StrategyCreatedEvent>
{
    private readonly IUnitOfWork _unitOfWork = _unitOfWork;
    private readonly IPerformanceOverviewService _performanceOverviewService = _performanceOverviewService;

    [AllowAnonymous]
    public async Task Handle(StrategyCreatedEvent domainEvent, CancellationToken cancellationToken)
    {
        var overviews = await _performanceOverviewService.GenerateOverviewAsync(domainEvent.Strategy, cancellationToken);

        // The handler calls no commit itself; it only awaits this upsert.
        await _unitOfWork.PerformanceOverviewRepository.UpsertRange(overviews);
    }
}
