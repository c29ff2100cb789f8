/*
 * Validates a request to record a position change and, if every check passes, hands it to the
 * position change log service. The checks run in a fixed order and the first failure returns a
 * PositionChangeResult with a null first value and that error: account format, strategy access and
 * upload flag, user existence and upload flag, symbol format, instrument existence and trading
 * flag, the combination-option rule, strategy symbol root, and market hours. Only then is a
 * continuous symbol resolved to its current contract and the order type parsed, falling back to
 * Market when the name gives no match. A separate handler passes the entity from a created event
 * on to the notifier.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.PositionChangeLogs.Events;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.PositionChangeLogs.Create;

/// <summary>
/// 交易紀錄寫入
/// </summary>
public sealed record CreatePositionChangeLogCommand(string Account, int StrategyId, string Symbol, int? TargetPosition, int? Qty, decimal Price, string OrderType) : ICommand<PositionChangeResult>;

/// <summary>
/// Every early exit returns a new PositionChangeResult with null as its first argument and the
/// error as its second.
/// </summary>
internal sealed class CreatePositionChangeLogCommandHandler(IStrategyService _strategyService, IInstrumentService _instrumentService, IPositionChangeLogService _positionChangeLogService, IUnitOfWork _unitOfWork) : ICommandHandler<CreatePositionChangeLogCommand, PositionChangeResult>
{
    [AllowAnonymous]
    public async Task<PositionChangeResult> Handle(CreatePositionChangeLogCommand command, CancellationToken cancellationToken)
    {
        // Value Objects.
        StrategyId strategyId = StrategyId.From(command.StrategyId);

        // Only the first of the parse errors is reported to the caller.
        ErrorOr<UserAccount> userAccount = UserAccount.From(command.Account);
        if (userAccount.HasError)
        {
            return new(null, userAccount.Errors.First());
        }

        // Verify trading permission.
        Maybe<StrategyEntity> strategyMaybe = await _strategyService.VerifyPermissionAndGetAsync(strategyId, userAccount.Value, false, cancellationToken);
        // The boolean passed to VerifyPermissionAndGetAsync is fixed to false here, whereas the
        // list query passes the caller's HasReadPermission.
        if (strategyMaybe.IsNull)
        {
            return new(null, DomainErrors.Strategy.NotFoundStrategy(strategyId));
        }

        StrategyEntity strategy = strategyMaybe.Value;
        // The strategy's upload flag is checked before the user is loaded, so a disabled strategy
        // is reported even when the user also cannot upload.
        if (!strategy.EnableUpload)
        {
            return new(null, DomainErrors.Strategy.UploadDisable(strategyId));
        }

        // Verify user.
        Maybe<UserEntity?> userMaybe = await _unitOfWork.UserRepository.GetByIdAsync(userAccount.Value, cancellationToken);
        if (userMaybe.IsNull)
        {
            return new(null, DomainErrors.User.NotFoundAccount(userAccount.Value));
        }
        // The null-forgiving operator is safe only because the IsNull check above returns first.
        if (!userMaybe.Value!.EnableUpload)
        {
            return new(null, DomainErrors.User.UploadDisable(userAccount.Value));
        }

        // Verify symbol and instrument.
        ErrorOr<Symbol> symbolResult = Symbol.From(command.Symbol);
        if (symbolResult.HasError)
        {
            return new(null, symbolResult.Errors.First());
        }

        Symbol symbol = symbolResult.Value;

        Maybe<InstrumentEntity?> instrumentMaybe = await _instrumentService.GetBySymbolAsync(symbol, false, cancellationToken);
        if (instrumentMaybe.IsNull)
        {
            // Instrument errors are built from the symbol root, not from the full symbol text.
            return new(null, DomainErrors.Instrument.NotFoundInstrument(symbol.Root));
        }

        InstrumentEntity instrument = instrumentMaybe.Value!;
        if (!instrument.EnableTrading)
        {
            return new(null, DomainErrors.Instrument.TradingDisable(symbol.Root));
        }

        // Only buy call options is allowed.
        if (ProductType.FromSymbol(symbol) == ProductType.CombinationOptions)
        {
            // The parsed combination option is not kept. The call is made only for its validation,
            // with the side fixed to Buy.
            ErrorOr<CombinationOption> combinationOption = CombinationOption.From(symbol, OrderBs.Buy);
            if (combinationOption.HasError)
            {
                return new(null, combinationOption.Errors.First());
            }
        }

        // Only trade strategy matched symbolRoot.
        if (strategy.SymbolRoot != SymbolRoot.Any && strategy.SymbolRoot != instrument.Id)
        {
            // With SymbolRoot.Any the strategy may trade any instrument. Otherwise its root must
            // equal the instrument's Id.
            return new(null, DomainErrors.Strategy.TradingSymbolRootNotMatch(strategyId, instrument.Id));
        }

        // Is in trading time?
        if (!instrument.MarketHours.IsTradingTime())
        {
            return new(null, DomainErrors.Instrument.NotInTradingTime(instrument.Id));
        }

        // If symbol is continues contract, change to exact contract.
        symbolResult = symbol.ConvertContinuousToCurrentContract(instrument);
        // The conversion comes after all checks, so those checks see the symbol as given. Only the
        // converted symbol reaches the service.
        if (symbolResult.HasError)
        {
            return new(null, symbolResult.Errors.First());
        }
        symbol = symbolResult.Value;

        // Order Type
        OrderType orderType = Enumeration<OrderType, int>.FromName(command.OrderType, true).Else(OrderType.Market).Value;

        // Save position change log in database.
        return await _positionChangeLogService.ProcessPositionChange(strategyId, symbol, command.Price, command.TargetPosition, command.Qty, orderType, cancellationToken);
    }
}

/// <summary>
/// 交易紀錄創建後送出數據給前端報價介面
/// </summary>
internal sealed class PositionChangeLogCreatedEventHandler(IStrategistNotifier _notifier) : IDomainEventHandler<PositionChangeLogCreatedEvent>
{
    [AllowAnonymous]
    public async Task Handle(PositionChangeLogCreatedEvent domainEvent, CancellationToken cancellationToken)
    {
        // This handler does nothing beyond forwarding the entity in the event to the notifier.
        PositionChangeLogEntity positionChangeLog = domainEvent.PositionChangeLogEntity;

        await _notifier.PositionChanged(positionChangeLog);
    }
}
