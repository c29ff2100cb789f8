/*
 * Clears a strategy's stored trading data and rebuilds its performance overview. The caller's
 * account is parsed first, then the strategy service checks permission and loads the strategy.
 * Rows keyed to the strategy id are then bulk-removed from several repositories. Finally, fresh
 * overview records are generated from the loaded strategy and upserted. The result is the strategy
 * entity, the account's first parse error, or a not-found error.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Services.Interfaces;
using Microsoft.AspNetCore.Authorization;

namespace StrategyCenter.Core.UseCases.Strategies.ClearOrders;

public sealed class ClearOrdersCommandHandler: ICommandHandler<ClearOrdersCommand, Result<StrategyEntity>>
{
    private IUnitOfWork unitOfWork;
    private IStrategyService strategyService;
    private IPerformanceOverviewService performanceOverviewService;

    public ClearOrdersCommandHandler(
        IUnitOfWork _unitOfWork , 
        IStrategyService _strategyService,
        IPerformanceOverviewService _performanceOverviewService
    )
    {
        unitOfWork = _unitOfWork;
        strategyService = _strategyService;
        performanceOverviewService = _performanceOverviewService;
    }
    
    [AllowAnonymous]
    public async Task<Result<StrategyEntity>> Handle(ClearOrdersCommand command, CancellationToken cancellationToken)
    {
        // An invalid account stops here with only its first error, before any repository is
        // touched.
        var userAccountResult = UserAccount.From(command.Account);
        if (userAccountResult.HasError)
            return userAccountResult.Errors.First().ToResult<StrategyEntity>();

        var strategyId = StrategyId.From(command.StrategyId);
        var strategyMaybe = await strategyService.VerifyPermissionAndGetAsync(
            strategyId, 
            userAccountResult.Value,
            command.HasWritePermission , 
            cancellationToken
        );

        // A null result from the permission check is reported as not found, so nothing is deleted.
        if (strategyMaybe.IsNull)
            return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<StrategyEntity>();
        
        await unitOfWork.InternalOrderRepository.BulkRemoveAsync(o => o.StrategyId == strategyId);
        await unitOfWork.PortfolioRepository.BulkRemoveAsync(o => o.StrategyId == strategyId);
        await unitOfWork.PerformanceOverviewRepository.BulkRemoveAsync(o => o.StrategyId == strategyId);
        await unitOfWork.PositionChangeLogRepository.BulkRemoveAsync(o => o.StrategyId == strategyId);
        await unitOfWork.OrderRepository.BulkRemoveAsync(o => o.StrategyId == strategyId);
        await unitOfWork.TransactionRepository.BulkRemoveAsync(o => o.StrategyId == strategyId);
        // Unlike the other removals, signals are matched on their own Id rather than a StrategyId
        // field.
        await unitOfWork.StrategySignalRepository.BulkRemoveAsync(o => o.Id == strategyId);
        
        
        // This runs after the removals, so the upsert does not collide with the overview rows
        // cleared above.
        var performanceOverviews = await performanceOverviewService.GenerateOverviewAsync(strategyMaybe.Value, cancellationToken);
        await unitOfWork.PerformanceOverviewRepository.UpsertRange(performanceOverviews);

        return strategyMaybe.Value.ToResult<StrategyEntity>();
    }
}
