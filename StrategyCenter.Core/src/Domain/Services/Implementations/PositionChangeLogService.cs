/*
 * Turns a requested position change for a strategy and symbol into a new position change log and,
 * when it differs from open interest, an internal order. ProcessPositionChange builds an unsaved
 * log from the latest stored one, checks that the strategy exists and that the log's position fits
 * its maximum, then compares that position with open interest from the transaction service. The
 * log and any order are added to the unit of work and saved by a single CommitAsync. The two list
 * queries read back the newest unarchived log for each strategy and symbol.
 */
using System.Linq.Expressions;
using SeldeVia.SharedKernel.Monads;
using SeldeVia.SharedKernel.Specifications;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Entities.PositionChangeLogs.Specifications;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain.Services.Implementations;

public sealed class PositionChangeLogService : IPositionChangeLogService
{
    private readonly IUnitOfWork _unitOfWork;
    private readonly ITransactionService _transactionService;

    public PositionChangeLogService(IUnitOfWork _unitOfWork,ITransactionService _transactionService)
    {
        this._unitOfWork = _unitOfWork;
        this._transactionService=_transactionService;
    }
    
    [AllowAnonymous]
    public async Task<PositionChangeResult> ProcessPositionChange(StrategyId strategyId, Shared.Symbol symbol, decimal price,
        int? targetPosition, int? qty, OrderType orderType,CancellationToken cancellationToken = default)
    {
        var changeLogResult =
            await CreatePositionChangeLogAsync(strategyId, symbol, price, targetPosition, qty, cancellationToken);
        
        
        // An error from building the log, such as a zero quantity, is returned unchanged before
        // any strategy lookup or save takes place.
        if (changeLogResult.Error is not null)
        {
            return changeLogResult;
        }

        var positionChangeLog = changeLogResult.PositionChangeLog
                                ?? throw new InvalidOperationException("PositionChangeLog cannot be null when Error is null");






        // A missing strategy or an exceeded limit returns early, so the log built above is never
        // added or committed.
        var strategyOption = await _unitOfWork.StrategyRepository.GetByIdAsync(strategyId, cancellationToken);
        if (!strategyOption.HasValue)
        {
           return new PositionChangeResult(null,DomainErrors.Strategy.NotFoundStrategy(strategyId));
        }

        var maxPosition = strategyOption.Value.MaxPosition;






        // The limit is checked on the absolute value, so with a maximum of 10 both 12 and -12 are
        // rejected.
        if(Math.Abs(positionChangeLog.CurrentPosition.Value) > maxPosition)
            return new PositionChangeResult(null, DomainErrors.Strategy.ExceedMaxPosition(strategyId, symbol, maxPosition));



        var openInterestOption = await _transactionService.GetOpenInterestAsync(strategyId, symbol,cancellationToken);

        // No open interest counts as a flat position of 0.
        var positionQty = openInterestOption.HasValue ? openInterestOption.Value.Qty : 0;

        // Example: a log position of 5 with open interest of 2 gives diff 3; a log position of -1
        // with open interest of 2 gives -3.
        var diff = positionChangeLog.CurrentPosition.Value - positionQty;





        // The log is still saved here, and the result carries both the log and a PositionUnChanged
        // error.
        if (diff == 0)
        {
            _unitOfWork.PositionChangeLogRepository.Add(positionChangeLog);
            await _unitOfWork.CommitAsync(cancellationToken);
            
           return new PositionChangeResult(positionChangeLog,DomainErrors.Strategy.PositionUnChanged(strategyId, symbol));
        }
        
        // The sign of diff picks the side and its magnitude the quantity, so a diff of -3 becomes
        // a Sell of 3.
        var internalOrder = InternalOrderEntity.Create(strategyId, symbol, price, Math.Abs(diff), diff > 0 ? OrderBs.Buy : OrderBs.Sell,
            PositionType.Auto, orderType, TimeInForce.RestOfDay);
        
        _unitOfWork.PositionChangeLogRepository.Add(positionChangeLog);
        _unitOfWork.InternalOrderRepository.Add(internalOrder);
        
         await _unitOfWork.CommitAsync(cancellationToken);
        
        return new PositionChangeResult(positionChangeLog,null);
    }



    [AllowAnonymous]
    public  Task<List<PositionChangeLogEntity>> ListLastLogsByStrategyAndSymbolAsync(Shared.Symbol symbol)
        => _unitOfWork.PositionChangeLogRepository
            .GetQueryable()
            .Where(p => p.Archived == false && p.Symbol == symbol)
            .GroupBy(p => new { p.StrategyId, p.Symbol })
            .Select(g => g.OrderByDescending(x => x.Datetime).First())
            .ToListAsync();



    [AllowAnonymous]
    public  Task<List<PositionChangeLogEntity>> ListLastLogsByStrategyAndSymbolAsync()
        => _unitOfWork.PositionChangeLogRepository
            .GetQueryable()
            .Where(p => p.Archived == false)
            .GroupBy(p => new { p.StrategyId, p.Symbol })
            .Select(g => g.OrderByDescending(x => x.Datetime).First())
            .ToListAsync();




    private async Task<PositionChangeResult> CreatePositionChangeLogAsync(
        StrategyId strategyId,
        Shared.Symbol symbol,
        decimal price,
        int? targetPosition,
        int? qty,
        CancellationToken cancellationToken = default)
    {
        bool positionChanged = false;
        Position currentPosition;
        Position nextPosition;

        var spec =  new GetLastPositionChangeLogByStrategyIdAndSymbolSpecification(strategyId, symbol);
        

        var existsLogOption =
            await _unitOfWork.PositionChangeLogRepository.FirstOrDefaultAsync(spec, cancellationToken);
        
        // With no earlier log, the starting position is 0.
        currentPosition = existsLogOption.HasValue ?  existsLogOption.Value.CurrentPosition  : Position.From(0);

        // An explicit qty takes precedence; otherwise it is the distance to the target, with a
        // missing target counting as 0. Example: current 3, target 5, qty null gives 2; qty 4
        // gives 4.
        var finalQty = qty ?? targetPosition.GetValueOrDefault(0) - currentPosition.Value;
        
        if (finalQty == 0)
        {
            // The previous log, or its default when none exists, is returned alongside the error.
            return new PositionChangeResult(existsLogOption.ValueOrDefault, DomainErrors.Strategy.PositionUnChanged(strategyId, symbol));
        }
            
            
        // Example: current 3 plus 2 gives a next position of 5.
        nextPosition = Position.From(currentPosition.Value + finalQty);
        
        positionChanged = true;
        
        
        
        // The new log links to the last log's id when one exists; otherwise to the default id.
        var positionChangeLog = PositionChangeLogEntity.Create(existsLogOption.HasValue ? existsLogOption.Value.Id : PositionChangeLogId.Default(), strategyId, symbol, currentPosition, nextPosition, price, positionChanged);

        return new PositionChangeResult(positionChangeLog, null);
    }
    
    
}
