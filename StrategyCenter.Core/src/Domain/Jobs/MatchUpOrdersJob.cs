/*
 * Matches pending orders on a schedule. It lists pending orders and checks that each order's
 * instrument exists and is in trading hours. It then fills market orders at the order's own price,
 * or limit orders against recent quotes, through the position change log service. Each order ends
 * as Done, Failed, NoDeal or NonTradingHour, or keeps its status. Both processors run for every
 * order that passes the check, but each returns at once unless the order has its own order type.
 * Changes are committed after every order, so earlier orders stay saved if a later one throws.
 */
using Coravel.Invocable;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.Orders.Specifications;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain.Jobs;

public sealed class MatchUpOrdersJob : IInvocable
{
    private readonly ILogger<MatchUpOrdersJob> _logger;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IInstrumentService _instrumentService;
    private readonly IQuoteProvider _quoteProvider;
    private readonly IPositionChangeLogService _positionChangeLogService;

    public MatchUpOrdersJob(
        ILogger<MatchUpOrdersJob> _logger,
        IUnitOfWork _unitOfWork,
        IInstrumentService _instrumentService,
        IQuoteProvider _quoteProvider,
        IPositionChangeLogService _positionChangeLogService)
    {
        this._logger = _logger;
        this._unitOfWork = _unitOfWork;
        this._instrumentService = _instrumentService;
        this._quoteProvider = _quoteProvider;
        this._positionChangeLogService = _positionChangeLogService;
    }

    [AllowAnonymous]
    public async Task Invoke()
    {
        var specification = new ListPendingOrdersSpecification();

        var pendingOrders = await _unitOfWork.OrderRepository
            .ListAsync(specification);

        foreach (var order in pendingOrders)
        {
            var validateResult = await ValidateTradingTime(order);
            if (validateResult.IsSuccess)
            {
                // Signs the quantity by side, so a sell of 3 becomes -3 and a buy of 3 stays +3.
                var positionChangeQty = order.Qty * order.Bs.PositionSign;
                await ProcessMarketOrder(order, positionChangeQty);
                await ProcessLimitOrder(order, positionChangeQty);
            }
            else
            {
                // Also reached when the instrument is not found, because ValidateTradingTime
                // returns a failure for both cases.
                order.SetOrderStatus(OrderStatus.NonTradingHour);
            }

            // Committing inside the loop saves each order's status separately rather than in one
            // batch at the end.
            await _unitOfWork.CommitAsync();
        }
    }

    private async Task ProcessMarketOrder(OrderEntity order, int positionChangeQty)
    {
        if (order.OrderType == OrderType.Market)
        {
            // A market order is filled at order.Price, not at a quote. It passes no target
            // position and only the signed quantity change.
            PositionChangeResult changeResult = await _positionChangeLogService.ProcessPositionChange(
                order.StrategyId,
                order.Symbol,
                order.Price,
                targetPosition: null,
                qty: positionChangeQty,
                orderType: OrderType.Market);

            // On error the order is marked Failed and the early return keeps it from being
            // overwritten with Done.
            if (changeResult.Error.HasValue)
            {
                string message = changeResult.Error.Value.Message;
                _logger.LogError("委託ID:{OrderId} 市價搓合遇到錯誤: {ErrorMessage}", order.Id, message);

                order.SetOrderStatus(OrderStatus.Failed);

                return;
            }

            order.SetOrderStatus(OrderStatus.Done);
        }
    }

    private async Task ProcessLimitOrder(OrderEntity order, int positionChangeQty)
    {
        if (order.OrderType == OrderType.Limit)
        {
            // Requests quotes for the window from two minutes ago up to now. Each comparison below
            // uses this whole window.
            IEnumerable<Quote> quotes = await _quoteProvider.GetHistoryQuotes(
                order.Symbol,
                DateTimeWrapper.Now.AddMinutes(-2),
                DateTimeWrapper.Now,
                "1");

            if (quotes.Any())
            {
                // A buy is checked against the lowest low and a sell against the highest high,
                // which is the best price touched in the window. For example, a buy limit of 100
                // with lows of 101 and 99.5 gives 99.5, which matches.
                decimal marketPrice = order.Bs == OrderBs.Buy
                    ? quotes.Min(q => q.Low)
                    : quotes.Max(q => q.High);

                if (IsDealMatch(order.Bs, order.Price, marketPrice))
                {
                    // A limit fill is booked at the matched market price (99.5 in the example),
                    // not at the limit price.
                    PositionChangeResult changeResult = await _positionChangeLogService.ProcessPositionChange(
                        order.StrategyId,
                        order.Symbol,
                        marketPrice,
                        targetPosition: null,
                        qty: positionChangeQty,
                        orderType: OrderType.Limit
                    );

                    if (changeResult.Error.HasValue)
                    {
                        _logger.LogError(
                            "委託ID:{OrderId} 限價搓合遇到錯誤: {ErrorMessage}",
                            order.Id,
                            changeResult.Error.Value.Message);

                        order.SetOrderStatus(OrderStatus.Failed);
                    }
                    else
                    {
                        order.SetOrderStatus(OrderStatus.Done);
                    }

                    // Returning here means an order that matched is never sent to the
                    // immediate-or-cancel step, whether the fill succeeded or failed.
                    return;
                }
            }

            // Reached when there are no quotes or no match. Immediate-or-cancel orders become
            // NoDeal. Orders with any other time in force keep their status.
            ProcessImmediateOrCancelOrder(order);
        }
    }

    private static void ProcessImmediateOrCancelOrder(OrderEntity order)
    {
        if (order.TimeInForce == TimeInForce.ImmediateOrCancel)
        {
            order.SetOrderStatus(OrderStatus.NoDeal);
        }
    }

    /// <summary>
    /// Fails when no instrument is found for the order's symbol (a cached lookup) or when its
    /// market hours report that trading is closed. Otherwise it succeeds.
    /// </summary>
    private async Task<Result> ValidateTradingTime(OrderEntity order)
    {
        Maybe<InstrumentEntity> instrumentMaybe = await _instrumentService.GetBySymbolAsync(order.Symbol, useCache: true);

        if (instrumentMaybe.IsNull)
        {
            return DomainErrors.Instrument.NotFoundInstrument(order.Symbol.Root).ToResult();
        }

        if (!instrumentMaybe.Value.MarketHours.IsTradingTime())
        {
            return DomainErrors.Instrument.NotInTradingTime(instrumentMaybe.Value.Id).ToResult();
        }

        return Result.Success;
    }

    /// <summary>
    /// A price equal to the limit counts as a match for both sides.
    /// </summary>
    private static bool IsDealMatch(OrderBs bs, decimal limitPrice, decimal marketPrice)
    {
        return (bs == OrderBs.Buy && marketPrice <= limitPrice) || (bs == OrderBs.Sell && marketPrice >= limitPrice);
    }
}
