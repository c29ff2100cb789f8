/*
 * Settles open positions of an expiring contract month at the rule's settlement price.
 * ProcessContractSettlementRuleAsync requires that price, marks and commits the rule as triggered,
 * and then sends the rule to option or futures settlement depending on its symbol root. Options
 * settlement closes every non-zero last position whose symbol settles in the rule's month, at a
 * final price worked out per option or per two-leg combination. Futures settlement closes non-zero
 * positions on the one contract symbol for strategies found by the admin strategy filter. Each
 * close is a Settlement order targeting position 0, and the first error returned stops the run.
 */
using System.Data;
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.Domain.Specifications;

namespace StrategyCenter.Core.Domain.Services.Implementations;

/// <summary>
/// 合約結算規則服務
/// </summary>
public sealed class ContractSettlementRuleService : IContractSettlementRuleService
{
    private readonly IUnitOfWork _unitOfWork;
    /// <summary>
    /// Lists last position logs and places the Settlement orders that close positions to zero.
    /// </summary>
    private readonly IPositionChangeLogService _positionChangeLogService;

    public ContractSettlementRuleService(IUnitOfWork _unitOfWork, IPositionChangeLogService _positionChangeLogService)
    {
        this._unitOfWork = _unitOfWork;
        this._positionChangeLogService = _positionChangeLogService;
    }
    
    /// <summary>
    /// 執行合約結算規則（內部系統任務)
    /// </summary>
    [AllowAnonymous]
    public async Task<Result> ProcessContractSettlementRuleAsync(ContractSettlementRuleEntity rule)
    {
        var settlementPrice = rule.SettlementPrice;
        // Without a settlement price nothing is marked or committed, and the rule stays
        // untriggered.
        if (!settlementPrice.HasValue)
        {
            return DomainErrors.ContractRule.NotFoundSettleContractPrice(rule.SymbolRoot, rule.ContractMonth).ToResult();
        }

        // The triggered mark is committed before any position is closed, and nothing in this class
        // clears it again when the settlement that follows fails.
        rule.SetTriggered(true);
        _unitOfWork.ContractSettlementRuleRepository.Update(rule);
        await _unitOfWork.CommitAsync();

        Result result;
        // The comparison ignores case, so any casing of the options root goes to options
        // settlement and every other root goes to futures.
        if (string.Equals(rule.SymbolRoot.Value, SymbolRoot.Options.Value, StringComparison.OrdinalIgnoreCase))
        {
            result = await ProcessOptionsSettlementAsync(rule);
        }
        else
        {
            result = await ProcessFuturesSettlementAsync(rule);
        }
     
        return result;
    }

    /// <summary>
    /// 處理選擇權結算
    /// </summary>
    private async Task<Result> ProcessOptionsSettlementAsync(ContractSettlementRuleEntity rule)
    {
        // This repeats the caller's check, so the private path also refuses a rule that has no
        // settlement price.
        if (!rule.SettlementPrice.HasValue)
        {
            return DomainErrors.ContractRule.NotFoundSettleContractPrice(rule.SymbolRoot, rule.ContractMonth).ToResult();
        }

        var settlementPrice = rule.SettlementPrice.Value;
        try
        {
            // 選擇權不需考慮轉倉狀況，只根據輸入月份找出正在結算的選擇權商品
            // 如果最後一筆部位為 0 則跳過
            var processChangeLogs =
                (await _positionChangeLogService.ListLastLogsByStrategyAndSymbolAsync()).Where(x => 
                    x.CurrentPosition.Value != 0 &&
                    OptionsHelper.IsSettlementOptionSymbol(x.Symbol, rule.ContractMonth))
                .ToList();
            
            // A position whose price cannot be worked out is skipped. The first failing order
            // returns at once, and positions closed before it stay closed.
            foreach (var changeLog in processChangeLogs)
            {
                var finalClosePrice = CalculateOptionsSettlementPrice(changeLog, settlementPrice);
                // Symbols that are neither plain options nor a combination, or combinations that
                // fail to parse, give null and are left open.
                if (!finalClosePrice.HasValue) continue;
                
                var result = await _positionChangeLogService.ProcessPositionChange(changeLog.StrategyId, changeLog.Symbol, finalClosePrice.Value,
                    0, null, cancellationToken:CancellationToken.None, orderType:OrderType.Settlement);
                if (result.Error.HasValue)
                {
                    return result.Error.Value.ToResult();
                }
            }
                
            return Result.Success;
        }
        catch (Exception exception)
        {
            return DomainErrors.ContractRule.UnexpectedError(exception).ToResult();
        }
    }

    /// <summary>
    /// 處理期貨結算
    /// </summary>
    private async Task<Result> ProcessFuturesSettlementAsync(ContractSettlementRuleEntity rule)
    {
        // Only contract months exactly six characters long are settled; months of any other length
        // are rejected with the weekly-contract error before anything else is checked.
        if (rule.ContractMonth.Value.Length != 6)
        {
            return DomainErrors.ContractRule.NotSupportSettleWeeklyFuturesContract(rule.SymbolRoot, rule.ContractMonth).ToResult();            
        }
        
        if (!rule.SettlementPrice.HasValue)
        {
            return DomainErrors.ContractRule.NotFoundSettleContractPrice(rule.SymbolRoot, rule.ContractMonth).ToResult();
        }
        
        try
        {
            // Unlike options, only this one contract symbol is settled, built from the rule's root
            // and month.
            var contractSymbol = rule.SymbolRoot.WithContractMonth(rule.ContractMonth).Value;
        
            // 取得所有商品為 admin 且 有指定該商品或指定任何商品的策略
            var specification = new AdminListStrategiesSpecification(UserAccount.Null, null, null,
                $"{contractSymbol.Root.Value}," + SymbolRoot.Any.Value);
            // The filter joins the contract root with SymbolRoot.Any, so strategies tied to either
            // are candidates for settlement.
            var strategies = await _unitOfWork.StrategyRepository.ListAsync(specification);
            
            var changeLogs = await _positionChangeLogService.ListLastLogsByStrategyAndSymbolAsync(contractSymbol);
            // Zero positions are removed, so only strategies still holding this contract are
            // closed.
            changeLogs = changeLogs.Where(x => x.CurrentPosition.Value != 0).ToList();
            foreach (var changeLog in changeLogs)
            {
                var strategy = strategies.FirstOrDefault(s => s.Id == changeLog.StrategyId);
                // Logs whose strategy is not in the filtered list are left open rather than
                // settled.
                if (strategy is null) continue;
                
                // Each strategy's roll setting is passed along, because the close price can depend
                // on whether that strategy rolls contracts.
                var finalClosePrice = CalculateFuturesSettlementPrice(rule, changeLog, strategy.EnableContractRoll);
                
                var result = await _positionChangeLogService.ProcessPositionChange(changeLog.StrategyId, contractSymbol, finalClosePrice,
                    0, null, cancellationToken:CancellationToken.None, orderType:OrderType.Settlement);
                if (result.Error.HasValue)
                {
                    return result.Error.Value.ToResult();
                }
            }

            return Result.Success;
        }
        catch (Exception e)
        {
            // Exceptions are turned into an error Result. Positions settled before the exception
            // stay settled.
            return DomainErrors.ContractRule.UnexpectedError(e).ToResult();
        }
    }

    /// <summary>
    /// 計算期貨結算價格
    /// </summary>
    private static decimal CalculateFuturesSettlementPrice(
        ContractSettlementRuleEntity rule, 
        PositionChangeLogEntity changeLog, 
        bool enableContractRoll)
    {
        // The organization check is read from configuration each time a price is calculated.
        var isEvtavik = ConfigurationHelper.OrganizationEquals(Organization.Evtavik.Name);
        // 有使用合約轉倉的策略，取轉倉後的部位記錄價格進行平倉。
        var finalClosePrice = rule.SettlementPrice!.Value;
        // Both conditions must hold to use the log price. For example, with settlement 100 and log
        // price 98, a matching organization with roll enabled closes at 98, and every other case
        // closes at 100.
        if (isEvtavik && enableContractRoll)
        {
            finalClosePrice = changeLog.Price;
        }
        return finalClosePrice;
    }
    
    /// <summary>
    /// 計算選擇權結算價格
    /// </summary>
    private static decimal? CalculateOptionsSettlementPrice(PositionChangeLogEntity changeLog, decimal settlementPrice)
    {
        var productType = ProductType.FromSymbol(changeLog.Symbol);
        // A plain option uses the helper's final close price derived from the settlement price for
        // that symbol.
        if (productType == ProductType.Options)
        {
            return OptionsHelper.CalculateOptionFinalClosePrice(changeLog.Symbol, settlementPrice);
        }
        
        if (productType == ProductType.CombinationOptions)
        {
            // The position's sign picks the side: a positive position parses as Buy, and zero or a
            // negative position parses as Sell.
            var orderBs = changeLog.CurrentPosition.Value > 0 ? OrderBs.Buy : OrderBs.Sell;
            var createCombinationOptionResult = CombinationOption.From(changeLog.Symbol, orderBs);
            if (createCombinationOptionResult.HasError)
            {
                // default for decimal? is null, which the caller treats as "skip this position".
                return default;
            }

            var combinationOption = createCombinationOptionResult.Value;
            // Each leg gets its own final close price from the same settlement price before the
            // two are combined.
            combinationOption.Price1 = OptionsHelper.CalculateOptionFinalClosePrice(combinationOption.Symbol1, settlementPrice);
            combinationOption.Price2 = OptionsHelper.CalculateOptionFinalClosePrice(combinationOption.Symbol2, settlementPrice);
        
            // The combination's price is worked out from the two leg prices set just above.
            return combinationOption.CalculateCombinationPrice();
        }

        return default;
    }
}
