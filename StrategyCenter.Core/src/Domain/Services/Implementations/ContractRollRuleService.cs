/*
 * Rolls open positions from an expiring futures contract month into the next month for each
 * eligible strategy. ProcessContractRollRuleAsync first fills in any missing old and new contract
 * prices from realtime quotes. It then turns trading off for the instrument and marks the rule
 * triggered in one commit, runs the roll, and afterwards restores the instrument's original
 * trading flag, moving its contract month forward only when the roll succeeded.
 * ExecuteContractRollingAsync takes each strategy's last non-zero position log on the old
 * contract. ProcessContractLogAsync closes that position to zero and opens the same size on the
 * new contract, both as Roll orders. All saving goes through the shared unit of work.
 */
using System.Data;
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.Domain.Specifications;

namespace StrategyCenter.Core.Domain.Services.Implementations;

/// <summary>
/// 合約轉倉規則服務
/// </summary>
public sealed class ContractRollRuleService : IContractRollRuleService
{
    /// <summary>
    /// Receives the roll start and finish messages, and one error entry for each strategy whose
    /// roll fails.
    /// </summary>
    private readonly ILogger<ContractRollRuleService> _logger;

    /// <summary>
    /// Shared unit of work used to update the instrument and the rule and to commit both of them.
    /// </summary>
    private readonly IUnitOfWork _unitOfWork;
    
    /// <summary>
    /// Source of the realtime quotes whose Close fills in contract prices that the rule lacks.
    /// </summary>
    private readonly IQuoteProvider _quoteProvider;

    private readonly IInstrumentService _instrumentService;

    /// <summary>
    /// Lists the last position-change log for each strategy and symbol, and carries out the Roll
    /// orders.
    /// </summary>
    private readonly IPositionChangeLogService _positionChangeLogService;

    public ContractRollRuleService(ILogger<ContractRollRuleService> _logger,
        IUnitOfWork _unitOfWork,
        IQuoteProvider _quoteProvider,
        IInstrumentService _instrumentService,
        IPositionChangeLogService _positionChangeLogService)
    {
        this._logger = _logger;
        this._unitOfWork = _unitOfWork;
        this._quoteProvider = _quoteProvider;
        this._instrumentService = _instrumentService;
        this._positionChangeLogService = _positionChangeLogService;
    }

    /// <summary>
    /// 執行合約轉倉規則（內部系統任務)
    /// </summary>
    [AllowAnonymous]
    public async Task<Result> ProcessContractRollRuleAsync(ContractRollRuleEntity rule)
    {
        // Both full contract symbols are built from the same root, so the old and new legs differ
        // only by their contract month.
        var previousContractSymbol = rule.SymbolRoot.WithContractMonth(rule.PreviousContractMonth).Value;
        var nextContractSymbol = rule.SymbolRoot.WithContractMonth(rule.NextContractMonth).Value;

        // A price already stored on the rule is kept, and only missing prices are fetched, so a
        // rule with preset prices never reads quotes.
        if (!rule.PreviousContractPrice.HasValue)
        {
            // 取得舊合約的價格
            var previousPrice = await ProcessContractPriceAsync(previousContractSymbol);
            if (previousPrice.IsNull)
            {
                // Returning here leaves the instrument and the rule unchanged, because nothing has
                // been updated or committed yet.
                return DomainErrors.ContractRule.NotFoundRollContractPrice(previousContractSymbol).ToResult();
            }

            // The price is set only on the in-memory rule and is saved with the Update and Commit
            // further down.
            rule.SetPreviousContractPrice(previousPrice.Value);
        }

        if (!rule.NextContractPrice.HasValue)
        {
            // 取得新合約的價格
            var nextPrice = await ProcessContractPriceAsync(nextContractSymbol);
            if (nextPrice.IsNull)
            {
                return DomainErrors.ContractRule.NotFoundRollContractPrice(nextContractSymbol).ToResult();
            }
       
            rule.SetNextContractPrice(nextPrice.Value);
        }
        
        // 1. 暫時將期商品 EnableTrading 設定為 false
        var instrumentOption = await _instrumentService.GetBySymbolRootAsync(rule.SymbolRoot, true);
        // Missing prices are resolved before the instrument is looked up, so a missing quote never
        // disables trading.
        if (instrumentOption.IsNull)
        {
            return DomainErrors.Instrument.NotFoundInstrument(previousContractSymbol.Root).ToResult();
        }
        
        var instrument = instrumentOption.Value;
        // The current flag is saved so the later restore puts back what was there before; an
        // instrument that was already disabled stays disabled.
        var originalEnableTrading = instrument.EnableTrading;
        instrument.SetEnableTrading(false);

        rule.SetTriggered(true);
        _unitOfWork.InstrumentRepository.Update(instrument);
        _unitOfWork.ContractRollRuleRepository.Update(rule);
        // This commit saves the disabled trading flag, the triggered mark and any prices set above
        // before any roll order is placed.
        await _unitOfWork.CommitAsync();
        
        _logger.LogInformation("開始執行{SymbolRoot}-{Contract}轉倉，已將商品交易功能暫時關閉",
            rule.SymbolRoot.Value, rule.PreviousContractMonth.Value);
        
        // The roll reports failure only for missing prices or an exception. A single strategy's
        // failure is logged and does not fail the roll.
        var result = await ExecuteContractRollingAsync(rule, previousContractSymbol, nextContractSymbol);
        
        // The contract month moves forward only on success. After a failure the instrument keeps
        // pointing at the old month, but trading is still restored below.
        if (result.IsSuccess)
        {
            // 2. 轉倉成功，更新期商品合約月份
            instrument.SetContractMonth(rule.NextContractMonth);
        }
   
        // 3. 恢復期商品 EnableTrading 設定
        instrument.SetEnableTrading(originalEnableTrading);
        // This second commit saves the restored trading flag, together with the new contract month
        // when the roll succeeded.
        _unitOfWork.InstrumentRepository.Update(instrument);
        await _unitOfWork.CommitAsync();
        
        _logger.LogInformation("轉倉執行完成，已將商品{SymbolRoot}交易功能恢復成{EnableTrading}",
            instrument.Id.Value, originalEnableTrading);
        
        // The roll's own Result is returned, so callers see a failure from the roll even though
        // the instrument has been restored.
        return result;
    }
    
    /// <summary>
    /// 取得合約最新價格
    /// </summary>
    private async Task<Maybe<decimal>> ProcessContractPriceAsync(Symbol symbol)
    {
        var quote = await _quoteProvider.GetRealtimeQuote(symbol);
        // A null quote gives Maybe.Null, and a present quote gives its Close wrapped as a Maybe.
        return quote?.Close.ToMaybe() ?? Maybe<decimal>.Null;
    }
    
    /// <summary>
    /// 執行合約轉倉
    /// </summary>
    private async Task<Result> ExecuteContractRollingAsync(ContractRollRuleEntity rule,
        Symbol previousContractSymbol, 
        Symbol nextContractSymbol)
    {
        // These checks repeat the caller's price guarantees, so this method does not depend on the
        // caller having filled in the prices.
        if (!rule.PreviousContractPrice.HasValue)
        {
            return DomainErrors.ContractRule.NotFoundRollContractPrice(previousContractSymbol).ToResult();
        }
        
        if (!rule.NextContractPrice.HasValue)
        {
            return DomainErrors.ContractRule.NotFoundRollContractPrice(nextContractSymbol).ToResult();
        }
        
        var previousContractPrice = rule.PreviousContractPrice.Value;
        var nextContractPrice = rule.NextContractPrice.Value;
            
        try
        {
            // 找出該商品的最後倉變記錄，且部位不為 0
            var previousContractLogs = await _positionChangeLogService.ListLastLogsByStrategyAndSymbolAsync(previousContractSymbol);
            // Logs whose current position is zero are dropped, so only strategies still holding
            // the old contract are rolled.
            previousContractLogs = previousContractLogs.Where(l => l.CurrentPosition.Value != 0).ToList();
        
            // 取得所有商品為 admin 且 有指定該商品或指定任何商品的策略
            var specification = new AdminListStrategiesSpecification(UserAccount.Null, null, null,
                $"{previousContractSymbol.Root.Value}," + SymbolRoot.Any.Value);
            // The filter string joins the contract root and SymbolRoot.Any with a comma.
            // Strategies tied to either one are loaded in a single query and then matched to logs
            // by id.
            var strategies = await _unitOfWork.StrategyRepository.ListAsync(specification);

            foreach (var previousContractLog in previousContractLogs)
            {
                // A log whose strategy is not in the filtered list gets null here and is skipped
                // on the next line.
                var strategy = strategies.FirstOrDefault(s => s.Id == previousContractLog.StrategyId);
                // Strategies that are missing or have EnableContractRoll switched off keep their
                // old-contract position untouched.
                if (strategy is not {EnableContractRoll: true}) continue;

                // 執行合約轉倉
                var processLogResult = await ProcessContractLogAsync(strategy.Id, previousContractSymbol, nextContractSymbol,
                    previousContractPrice, nextContractPrice);
                // A failure is only logged and the loop goes on with the next strategy, so one bad
                // strategy does not stop the others from rolling.
                if (processLogResult.IsFailure)
                {
                    _logger.LogError("策略{StrategyId}執行轉倉{Rule} 遇到錯誤訊息:{Error}", 
                        strategy.Id.Value, rule.SymbolRoot.Value + " " + rule.PreviousContractMonth.Value, processLogResult.Error.Message);
                }
            }
            
            // Success is returned even when some strategies logged errors above.
            return Result.Success;
        }
        catch (Exception exception)
        {
            // On an exception the rule's triggered mark is cleared and committed. The caller still
            // restores the instrument afterwards, because an error Result is returned here instead
            // of the exception being rethrown.
            rule.SetTriggered(false);
            _unitOfWork.ContractRollRuleRepository.Update(rule);
            await _unitOfWork.CommitAsync();
            
            _logger.LogWarning("轉倉途中遇到錯誤，已將{Rule}轉倉規則標記成未觸發狀態 錯誤訊息:{Error}", 
                rule.SymbolRoot.Value + " " + rule.PreviousContractMonth.Value, exception.Message);
            
            // The exception is wrapped into a domain error Result rather than passed on to the
            // caller.
            return DomainErrors.ContractRule.UnexpectedError(exception).ToResult();
        }
    }

    /// <summary>
    /// 執行轉倉
    /// </summary>
    private async Task<Result> ProcessContractLogAsync(
        StrategyId strategyId, Symbol previousContractSymbol, Symbol nextContractSymbol,
        decimal previousContractPrice, decimal nextContractPrice)
    {
        // 執行舊合約轉倉
        var previousPositionChangeResult = await _positionChangeLogService
            .ProcessPositionChange(strategyId, previousContractSymbol, previousContractPrice,
                0, null, cancellationToken: CancellationToken.None, orderType:OrderType.Roll);
        // The old contract was targeted to position 0 at the old price as a Roll order. If that
        // fails, the new contract is not touched.
        if (previousPositionChangeResult.Error.HasValue)
        {
            return previousPositionChangeResult.Error.Value.ToResult();
        }
        
        // 取得舊合約平倉前的部位
        var previousPosition = previousPositionChangeResult.PositionChangeLog!.PreviousPosition;
    
        // 執行新合約轉倉
        var nextPositionChangeResult = await _positionChangeLogService
            .ProcessPositionChange(strategyId, nextContractSymbol, nextContractPrice,
                targetPosition:previousPosition.Value, qty: null, cancellationToken: CancellationToken.None, orderType:OrderType.Roll);
        // The new contract was targeted to the size held before closing. For example, a -2
        // position closed to 0 has PreviousPosition -2, so the new contract is opened at -2. If
        // this step fails, the old contract is already closed and is not reopened here.
        if (nextPositionChangeResult.Error.HasValue)
        {
            return nextPositionChangeResult.Error.Value.ToResult();
        }
        
        return Result.Success;
    }
}
