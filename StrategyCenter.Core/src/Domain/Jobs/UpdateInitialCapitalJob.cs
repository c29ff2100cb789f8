/*
 * Recomputes each strategy's initial capital, only when the configured organization equals one
 * specific value. It uses the margin of the instrument for the strategy's symbol root and the
 * absolute max drawdown of the strategy's all-period performance overview. Strategies missing
 * either the instrument or the overview are left unchanged. Each updated strategy is committed on
 * its own inside the loop.
 */
using Coravel.Invocable;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.PerformanceOverviews.Specifications;
using StrategyCenter.Core.Domain.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain.Jobs;

public sealed class UpdateInitialCapitalJob : IInvocable
{
    private readonly IUnitOfWork _unitOfWork;
    private readonly IInstrumentService _instrumentService;

    public UpdateInitialCapitalJob(IUnitOfWork _unitOfWork, IInstrumentService _instrumentService)
    {
        this._unitOfWork = _unitOfWork;
        this._instrumentService = _instrumentService;
    }

    [AllowAnonymous]
    public async Task Invoke()
    {
        if (!ConfigurationHelper.OrganizationEquals(Organization.Evtavik.Name))
        {
            return;
        }

        List<StrategyEntity> strategies = await _unitOfWork.StrategyRepository.ListAsync();

        foreach (var strategy in strategies)
        {
            Maybe<InstrumentEntity> maybeInstrument = await _instrumentService.GetBySymbolRootAsync(strategy.SymbolRoot, true);
            var specification = new GetPerformanceOverviewSpecification(strategy.Id, OverviewPeriod.All, false);
            Maybe<PerformanceOverviewEntity> maybePerformanceOverview = await _unitOfWork.PerformanceOverviewRepository
                .FirstOrDefaultAsync(specification);

            if (maybeInstrument.HasValue && maybePerformanceOverview.HasValue)
            {
                // Capital is twice the margin per position times the maximum position, plus the
                // absolute drawdown. For example, a margin of 50000, MaxPosition 3 and MaxDrawdown
                // -80000 give 50000*2*3 + 80000 = 380000.
                var initialCapital = maybeInstrument.Value.Margin * 2 * strategy.MaxPosition + Math.Abs(maybePerformanceOverview.Value.MaxDrawdown);
                strategy
                    .SetInitialCapital(initialCapital)
                    .SetUpdatedDatetime();
                await _unitOfWork.CommitAsync();
            }
        }
    }
}
