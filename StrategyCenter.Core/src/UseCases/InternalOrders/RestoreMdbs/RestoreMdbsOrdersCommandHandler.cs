/*
 * Restores a strategy's order history from an uploaded MDBS record list. The handler confirms the
 * strategy exists and has no internal orders yet, turns the cumulative net-position records into
 * simulated internal orders, and rejects the upload if closed symbols don't balance. It then
 * bulk-inserts the orders and the transactions built from them. If the last record leaves an open
 * position, it logs that position change, then recalculates daily PnL portfolios and the
 * performance overview and upserts both. Contract strings go through one shared prefix table, both
 * to name the symbol and to find the slippage taken off each price.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Services;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using System.Linq.Expressions;

namespace StrategyCenter.Core.UseCases.InternalOrders.RestoreMdbs;

internal sealed class RestoreMdbsOrdersCommandHandler(
    IUnitOfWork _unitOfWork,
    IStrategyService _strategyService,
    ITransactionService _transactionService,
    IPositionChangeLogService _positionChangeLogService,
    IPortfolioService _portfolioService,
    IPerformanceOverviewService _performanceOverviewService
) : ICommandHandler<RestoreMdbsOrdersCommand, Result<bool>>
{
    /// <summary>
    /// Each contract prefix maps to a base symbol, a flag saying whether the month suffix is read
    /// from the contract's last four characters, and the slippage removed from recorded prices.
    /// </summary>
    private static readonly Dictionary<string, (string baseSymbol, bool isMicro, decimal originSlippage)> ContractMappings = new()
    {
        { "TXF", ("TX", true, 5m) },
        { "FITXALL", ("TX", false, 5m) },
        { "NQ", ("NQ", false, 1.25m) },
        { "M1NQ", ("NQ", true, 1.25m) },
        { "YM", ("YM", false, 5m) },
        { "B1YM", ("YM", true, 5m) },
        { "ES", ("ES", false, 1.25m) },
        { "M1ES", ("ES", true, 1.25m) }
    };

    [AllowAnonymous]
    public async Task<Result<bool>> Handle(RestoreMdbsOrdersCommand command, CancellationToken cancellationToken)
    {
        var strategyId = StrategyId.From(command.StrategyId);

        // 1. Check strategy exists
        var strategyMaybe = await _strategyService
            .VerifyPermissionAndGetAsync(strategyId, UserAccount.Administrator, true, cancellationToken);

        // A strategy that is absent, or that fails the administrator permission check, ends the
        // command with a not-found error.
        if (strategyMaybe.IsNull)
            return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<bool>();

        var strategy = strategyMaybe.Value;

        // 2. Check upload only once
        var hasNoOrders = !(await _unitOfWork.InternalOrderRepository.AnyAsync(
            o => o.StrategyId == strategyId,
            cancellationToken));

        // The upload is allowed only once: any existing internal order for this strategy rejects
        // the command.
        if (!hasNoOrders)
            return DomainErrors.Order.RecordAlreadyExists(strategyId).ToResult<bool>();

        // An empty upload succeeds without writing anything, and this check also keeps
        // orders.First() in the converter from running on an empty list.
        if (command.Orders.Count == 0)
            return true.ToResult();

        // 3. Convert to internal orders
        var internalOrders = MdbsConvertToInternalOrders(command.Orders, strategyId);

        var validateMessages = ValidateInternalOrders(internalOrders);

        // The error lists the symbols whose buy and sell quantities don't match.
        if (validateMessages.Count != 0)
            return Error.Invalid($"MDBS上傳失敗，請檢查下列合約交易紀錄是否正確: {string.Join(',', validateMessages)}").ToResult<bool>();

        // 4. Insert internal orders
        await _unitOfWork.InternalOrderRepository.BulkInsert(internalOrders);

        // 5. Create transactions
        var transactions = await _transactionService.CreateFromSimulatedInternalOrders(
            internalOrders,
            command.OnlineDatetime,
            cancellationToken);

        await _unitOfWork.TransactionRepository.BulkInsert(transactions);
        

        // The last record's net position is the strategy's final position, so a nonzero value is
        // logged as an open limit position at that record's price.
        var lastOrder = command.Orders.Last();

        // if final trading is not neural, update techincal position for repository
        if (lastOrder.NetPosition != 0)
        {
            var symbol = Symbol.From(MdbsContractToSymbol(lastOrder.Contract)).Value;

            await _positionChangeLogService.ProcessPositionChange(strategyId, symbol, lastOrder.Price,
                lastOrder.NetPosition, null, OrderType.Limit, cancellationToken);
        }

        // 7. Calculate PnL
        var portfolios = await _portfolioService.CalculateDailyPnlAsync(
            strategyId, cancellationToken: cancellationToken);

        await _unitOfWork.PortfolioRepository.UpsertRange(portfolios);

        // 8. Generate performance overview
        var overview = await _performanceOverviewService.GenerateOverviewAsync(strategy, cancellationToken);
        await _unitOfWork.PerformanceOverviewRepository.UpsertRange(overview);

        return true.ToResult();
    }

    /// <summary>
    /// Convert MDBS orders to internal orders
    /// </summary>
    static List<InternalOrderEntity> MdbsConvertToInternalOrders(List<MdbsOrder> orders, StrategyId strategyId)
    {
        // Records carry cumulative net positions, not fills, so each order's quantity is the
        // change from the previous record. For example, net positions 2, -1, 0 give buy 2, sell 3,
        // buy 1.
        var lastNetPosition = 0;

        var internalOrders = new List<InternalOrderEntity>();

        var lastSymbol = Symbol.From(MdbsContractToSymbol(orders.First().Contract)).Value;

        foreach (var order in orders)
        {
            var symbol = Symbol.From(MdbsContractToSymbol(order.Contract)).Value;

            var diff = order.NetPosition - lastNetPosition;

            // A zero change is treated as a sell with quantity zero.
            var bs = diff > 0 ? OrderBs.Buy : OrderBs.Sell;

            // if reset to neural, cannot determine it's MC or TX
            // use last symbol to determine it's MC or TX 
            if (order.NetPosition == 0 && symbol != lastSymbol)
                symbol = lastSymbol;

            var orgSlippage = GetOriginSlippage(order.Contract);

            // The recorded slippage is backed out of each price. A TXF buy at 17000 becomes 16995,
            // and a sell at 17000 becomes 17005.
            var price = bs == OrderBs.Buy ? order.Price - orgSlippage : order.Price + orgSlippage;

            internalOrders.Add(InternalOrderEntity.CreateSimulatedOrder(
                strategyId, symbol, price, Math.Abs(diff), bs, order.Datetime));

            lastNetPosition = order.NetPosition;

            lastSymbol = symbol;
        }

        return internalOrders;
    }

    /// <summary>
    /// Validate internal orders
    /// Rule: Only allow ending long with long closing order or ending short with short closing order
    ///       In other words, sum of buy qty must equal sum of sell qty
    /// </summary>
    /// <returns>Validation message</returns>
    static List<string> ValidateInternalOrders(List<InternalOrderEntity> orders)
    {
        if (orders is null || orders.Count == 0)
            return [];

        // The last order's symbol is left out because its position may still be open. Every other
        // symbol must net to zero.
        var latestSymbol = orders.Last().Symbol;

        return orders
            .Where(o => o.Symbol != latestSymbol)
            .GroupBy(o => o.Symbol)
            .Where(group =>
            {
                // For example, a symbol with buys totalling 2 and sells totalling 3 fails and is
                // reported by its value.
                return group.Where(o => o.Bs == OrderBs.Buy).Sum(o => o.Qty) !=
                       group.Where(o => o.Bs == OrderBs.Sell).Sum(o => o.Qty);
            })
            .Select(group => $"{group.Key.Value}")
            .ToList();
    }

    static string MdbsContractToSymbol(string contract)
    {
        foreach (var (prefix, mapping) in ContractMappings)
        {
            if (contract.StartsWith(prefix))
            {
                var (baseSymbol, isMicro, _) = mapping;
                // Contracts that aren't micro always get month 1.
                var month = 1;

                // For a micro contract, an integer parsed from the last four characters becomes
                // the suffix, so one ending in "0003" maps to "TX-3". If the characters don't
                // parse, the month stays 1.
                if (isMicro && contract.Length >= 4 && int.TryParse(contract.AsSpan(contract.Length - 4), out var firstMonth))
                {
                    month = firstMonth;
                }

                return $"{baseSymbol}-{month}";
            }
        }

        // An unknown contract throws here, and Handle doesn't catch it.
        throw new ArgumentException("不支援此合約格式");
    }

    /// <summary>
    /// Uses the same prefix scan as MdbsContractToSymbol, so a contract resolves to the same table
    /// entry for both its symbol and its slippage.
    /// </summary>
    static decimal GetOriginSlippage(string contract)
    {
        foreach (var (prefix, mapping) in ContractMappings)
        {
            if (contract.StartsWith(prefix))
            {
                return mapping.originSlippage;
            }
        }
        throw new ArgumentException("不支援此合約格式");
    }
}
