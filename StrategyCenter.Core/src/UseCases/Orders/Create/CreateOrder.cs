/*
 * Handles a create-order command. It parses the raw strings into domain values, fetches the
 * strategy through a permission check for the account and requires upload to be enabled, then
 * builds the order and saves it through the unit of work. A parse failure, or a missing or
 * upload-disabled strategy, returns an error result and stores nothing. Checks in ValidateOrder do
 * not fail the call: they set a status on the order, and the order is still added and committed,
 * so rejected orders are recorded too.
 */
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;

namespace StrategyCenter.Core.UseCases.Orders.Create;

/// <summary>
/// The command carries side, position type, order type and time in force as plain text; the handler
/// parses each one and turns a failed parse into an error result.
/// </summary>
public sealed record CreateOrderCommand(
    string Account,
    int StrategyId,
    string Symbol,
    decimal Price,
    int Qty,
    string Bs,
    string PositionType,
    string OrderType,
    string TimeInForce) : ICommand<Result<OrderEntity>>;

internal sealed class CreateOrderCommandHandler : ICommandHandler<CreateOrderCommand, Result<OrderEntity>>
{
    private IUnitOfWork _unitOfWork;
    private IStrategyService _strategyService;
    private IInstrumentService _instrumentService;

    public CreateOrderCommandHandler(
        IUnitOfWork _unitOfWork,
        IStrategyService _strategyService,
        IInstrumentService _instrumentService)
    {
      this._unitOfWork = _unitOfWork;
      this._strategyService = _strategyService;
      this._instrumentService = _instrumentService;
    }

    [AllowAnonymous]
    public async Task<Result<OrderEntity>> Handle(CreateOrderCommand command, CancellationToken cancellationToken)
    {
        var strategyId = StrategyId.From(command.StrategyId);
        var accountResult = UserAccount.From(command.Account);

        // Only the first error of a failed parse is returned; the symbol and combination checks
        // below follow the same pattern.
        if (accountResult.HasError)
            return accountResult.Errors.First().ToResult<OrderEntity>();

        var strategyMaybe = await _strategyService
                .VerifyPermissionAndGetAsync(strategyId, accountResult.Value, false, cancellationToken);

        // Any null result from the permission lookup is reported as NotFoundStrategy.
        if (strategyMaybe.IsNull)
            return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<OrderEntity>();

        var strategy = strategyMaybe.Value;
        if (!strategy.EnableUpload)
            return DomainErrors.Strategy.UploadDisable(strategyId).ToResult<OrderEntity>();

        var symbolResult = Symbol.From(command.Symbol);
        if (symbolResult.HasError)
            return symbolResult.Errors.First().ToResult<OrderEntity>();
        var symbol = symbolResult.Value;

        // For combination options the symbol must also parse as a combination. The result is only
        // checked for errors and then dropped, and the buy side passed here does not depend on the
        // command's side.
        if (ProductType.FromSymbol(symbol) == ProductType.CombinationOptions)
        {
          var combinationResult = CombinationOption.From(symbol, OrderBs.Buy);
          if (combinationResult.HasError)
            return combinationResult.Errors.First().ToResult<OrderEntity>();
        }

        var orderBsMaybe = OrderBs.FromName(command.Bs, true);
        if (orderBsMaybe.IsNull)
            return DomainErrors.Order.InvalidOrderBs().ToResult<OrderEntity>();

        var positionTypeMaybe = PositionType.FromName(command.PositionType, true);
        if (positionTypeMaybe.IsNull)
            return DomainErrors.Order.InvalidPositionType().ToResult<OrderEntity>();

        var orderTypeMaybe = OrderType.FromName(command.OrderType, true);
        if (orderTypeMaybe.IsNull)
            return DomainErrors.Order.InvalidOrderType().ToResult<OrderEntity>();

        var timeInForceMaybe = TimeInForce.FromName(command.TimeInForce, true);
        if (timeInForceMaybe.IsNull)
            return DomainErrors.Order.InvalidTimeInForce().ToResult<OrderEntity>();

        var order = OrderEntity.Create(
                strategyId,
                symbol,
                command.Price,
                command.Qty,
                orderBsMaybe.Value,
                positionTypeMaybe.Value,
                orderTypeMaybe.Value,
                timeInForceMaybe.Value);

        // A failed check here only sets the order status; the order is returned and saved either
        // way.
        order = await ValidateOrder(order, strategy, cancellationToken);

        _unitOfWork.OrderRepository.Add(order);

        // Nothing is stored until this commit, so an early return above leaves no record.
        await _unitOfWork.CommitAsync(cancellationToken);
        return order.ToResult<OrderEntity>();
    }

    /// <summary>
    /// The checks run in a fixed order and stop at the first failure, which sets its status on the
    /// order. For example, an instrument with trading disabled gets InstrumentDisableTrading, and
    /// symbol root and trading hours are never checked.
    /// </summary>
    private async Task<OrderEntity> ValidateOrder(
            OrderEntity order,
            StrategyEntity strategy,
            CancellationToken cancellationToken = default)
    {
      if (!strategy.EnableUpload)
      {
          order.SetOrderStatus(OrderStatus.StrategyDisableUpload);
          return order;
      }

      // The instrument is only read, so the cached copy serves.
      var instrumentMaybe = await _instrumentService.GetBySymbolAsync(order.Symbol, useCache: true, cancellationToken);
      if (instrumentMaybe.IsNull)
      {
          order.SetOrderStatus(OrderStatus.UnknownSymbol);
          return order;
      }
      var instrument = instrumentMaybe.Value;

      if (!instrument.EnableTrading)
      {
          order.SetOrderStatus(OrderStatus.InstrumentDisableTrading);
          return order;
      }

      // A strategy whose SymbolRoot is Any accepts any instrument; otherwise its root must equal
      // the instrument's Id.
      if (strategy.SymbolRoot != SymbolRoot.Any && strategy.SymbolRoot != instrument.Id)
      {
          order.SetOrderStatus(OrderStatus.NotMatchSymbolRoot);
          return order;
      }

      if (!instrument.MarketHours.IsTradingTime())
      {
          order.SetOrderStatus(OrderStatus.NonTradingHour);
          return order;
      }

      // A continuous symbol is replaced by the instrument's current contract. If that conversion
      // fails, the order keeps its original symbol and gets NotFoundHotContract.
      var symbolResult = order.Symbol.ConvertContinuousToCurrentContract(instrument);
      if (symbolResult.HasError)
      {
          order.SetOrderStatus(OrderStatus.NotFoundHotContract);
          return order;
      }

      order.SetSymbol(symbolResult.Value);
      return order;
    }
}
