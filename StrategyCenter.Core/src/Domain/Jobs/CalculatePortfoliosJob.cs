/*
 * Scheduled job that calculates daily profit and loss portfolios for each strategy. After
 * publishing an event log entry for the run, it loads strategies through a specification that also
 * brings in their last stable portfolio. It passes that portfolio to the portfolio service as the
 * starting point and upserts the portfolios the service returns.
 */
using Coravel.Invocable;
using SeldeVia.SharedKernel.Specifications;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Entities.EventLogs.Event;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Specifications;

namespace StrategyCenter.Core.Domain.Jobs;

public sealed class CalculatePortfoliosJob : IInvocable
{
    readonly IPortfolioService _portfolioService;
    readonly IUnitOfWork _unitOfWork;
    readonly IMediator _mediator;
    readonly ILogger<CalculatePortfoliosJob> _logger;

    public CalculatePortfoliosJob(IPortfolioService _portfolioService, IUnitOfWork _unitOfWork, IMediator _mediator, ILogger<CalculatePortfoliosJob> _logger)
    {
        this._portfolioService = _portfolioService;
        this._unitOfWork = _unitOfWork;
        this._mediator = _mediator;
        this._logger = _logger;
    }

    [AllowAnonymous]
    public async Task Invoke()
    {
        var log = EventLogEntity.Create(
            UserAccount.Administrator,
            IpAddress.Localhost,
            EventLevel.Info,
            EventName.CalculatePortfolio,
            RequestId.New(),
            GetType().Name
        );
        await _mediator.Publish(new CreateLogEvent(log));
        
        // 取得策略，並包含最近的影子投組
        var spec = new ListStrategiesWithLastStablePortfolioSpecification();
        var strategies = await _unitOfWork.StrategyRepository.ListAsync(spec);
        foreach (var strategy in strategies)
        {
            // Each strategy runs in its own try block, so a failing strategy is logged as a
            // warning and the loop moves on to the next one.
            try
            {
                // Takes the first included portfolio as the previous one, relying on the
                // specification's ordering; a strategy with no portfolios yet passes null.
                var prevPortfolio = strategy.Portfolios.Any() ? strategy.Portfolios[0] : null;
            
                var portfolios = await _portfolioService.CalculateDailyPnlAsync(strategy.Id, prevPortfolio);
                await _unitOfWork.PortfolioRepository.UpsertRange(portfolios);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace.
                _logger.LogWarning("策略 {StrategyId} 計算每日損益遇到錯誤 {Error}", strategy.Id.Value, ex.Message);
            }
        }
    }
}
