/*
 * Refreshes performance data after an order's transaction has run, but only for transactions that
 * close a position. It looks up the strategy through the strategy service using UserAccount.Null.
 * If a strategy is found, it regenerates and upserts the performance overview. It then computes
 * daily PnL portfolio rows from an earlier portfolio row and upserts them. Any exception in these
 * steps is logged and swallowed, so the handler itself completes.
 */
using Coravel.Scheduling.Schedule.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.InternalOrders.Events;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.UseCases.Common;
using System.Linq;

namespace StrategyCenter.Core.UseCases.InternalOrders.Create;

internal sealed class InternalOrderExecutedEventHandler : IDomainEventHandler<InternalOrderExecutedEvent>
{
	private readonly ILogger<InternalOrderExecutedEventHandler> logger;
	private readonly IUnitOfWork unitOfWork;
	private readonly IStrategyService strategyService;
	private readonly IPerformanceOverviewService performanceOverviewService;
	private readonly IPortfolioService portfolioService;

	public InternalOrderExecutedEventHandler(ILogger<InternalOrderExecutedEventHandler> _logger, IUnitOfWork _unitOfWork, IStrategyService _strategyService, IPerformanceOverviewService _performanceOverviewService, IPortfolioService _portfolioService)
	{
		logger = _logger;
		unitOfWork = _unitOfWork;
		strategyService = _strategyService;
		performanceOverviewService = _performanceOverviewService;
		portfolioService = _portfolioService;
	}

	[AllowAnonymous]
	public async Task Handle(InternalOrderExecutedEvent domainEvent, CancellationToken cancellationToken)
	{
		var transaction = domainEvent.TransactionEntity;
		if (transaction.PositionType == PositionType.Close)
		{
			var strategy = await strategyService.VerifyPermissionAndGetAsync(transaction.StrategyId, UserAccount.Null, true, cancellationToken);
			// If no strategy comes back, no recalculation is done.
			if (strategy.HasValue)
			{
				try
				{
					//計算當日的Overview。
					var overview = await performanceOverviewService.GenerateOverviewAsync(strategy.Value, cancellationToken);
					await unitOfWork.PerformanceOverviewRepository.UpsertRange(overview);

					//計算portfolio， 需要先取出最後一筆的portfolio.
					var lastPortfolio = await unitOfWork.PortfolioRepository
						.GetQueryable()
						.Where(p => p.StrategyId == transaction.StrategyId)
						.OrderByDescending(p => p.Datetime)
						.Skip(1) // 跳過第一筆
						.Take(1) // 讀取下一筆
						.FirstOrDefaultAsync(cancellationToken);
					// Both steps share one try block, so an exception from the overview step skips
					// the portfolio calculation.
					var portfolio = await portfolioService.CalculateDailyPnlAsync(transaction.StrategyId, lastPortfolio, cancellationToken);
					await unitOfWork.PortfolioRepository.UpsertRange(portfolio);
				}
				catch (Exception ex)
				{
					// Only the exception message is logged, not its stack trace.
					logger.LogInformation("策略 {StrategyId} 在部位平倉後計算Overview和portfolio遇到錯誤 {Error}"
						, strategy.Value.Id.Value, ex.Message);
				}
			}
		}
	}
}
