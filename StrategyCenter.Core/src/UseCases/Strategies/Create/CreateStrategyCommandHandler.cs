/*
 * Creates a strategy for an account after a chain of checks, each returning its first failure as
 * an error result. The account must parse, exist and allow uploads. The symbol root must parse and
 * match an instrument. The name must be unused for that account, and the bar type must be known.
 * Missing optional values are filled from the instrument, and the new entity is added and
 * committed through one unit of work.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using System.Linq.Expressions;

namespace StrategyCenter.Core.UseCases.Strategies.Create;

public sealed class CreateStrategyCommandHandler(IUnitOfWork _unitOfWork) : ICommandHandler<CreateStrategyCommand, Result<StrategyEntity>>
{
    private readonly IUnitOfWork _unitOfWork = _unitOfWork;

    [AllowAnonymous]
    public async Task<Result<StrategyEntity>> Handle(CreateStrategyCommand command, CancellationToken cancellationToken)
    {
        var userAccount = UserAccount.From(command.Account);
        if (userAccount.HasError)
            return userAccount.Errors.First().ToResult<StrategyEntity>();
        var user = await _unitOfWork.UserRepository.GetByIdAsync(userAccount.Value, cancellationToken);
        if (user.IsNull)
            return DomainErrors.User.NotFoundAccount(userAccount.Value).ToResult<StrategyEntity>();
        if (!user.Value.EnableUpload)
            return DomainErrors.User.UploadDisable(userAccount.Value).ToResult<StrategyEntity>();

        var symbolRootResult = SymbolRoot.From(command.SymbolRoot);
        if (symbolRootResult.HasError)
            return symbolRootResult.Errors.First().ToResult<StrategyEntity>();

        var instrument = await _unitOfWork.InstrumentRepository.GetByIdAsync(symbolRootResult.Value, cancellationToken);
        if (instrument.IsNull)
            return DomainErrors.Instrument.NotFoundInstrument(symbolRootResult.Value).ToResult<StrategyEntity>();

        var instrumentId = instrument.Value.Id;

        // The name must be unique only within the account, so the same name under another account
        // passes this check.
        var isExists = await _unitOfWork.StrategyRepository.AnyAsync(s => s.UserAccount == userAccount.Value && s.Name == command.Name, cancellationToken);
        if (isExists)
            return DomainErrors.Strategy.DuplicateStrategyName(userAccount.Value, command.Name).ToResult<StrategyEntity>();

        // An unknown currency name is not rejected here; the strategy falls back to the
        // instrument's currency when it is built.
        var currencyEither = Enumeration<Currency, int>.FromName(command.Currency, ignoreCase: true);

        var barType = Enumeration<BarType, int>.FromName(command.BarType, ignoreCase: true);
        if (barType.IsNull)
            return DomainErrors.Strategy.InvalidBarType().ToResult<StrategyEntity>();

        // A null DisplayName reuses Name, so Name "Alpha" gives display name "Alpha". A null
        // Description becomes empty, and a null InitialCapital takes the instrument's value.
        var strategy = StrategyEntity.Create(command.Name, command.DisplayName ?? command.Name, userAccount.Value, instrumentId, instrument.Value.TradingSymbolRoots,
            description: command.Description ?? string.Empty, barInterval: command.BarInterval, barType: barType.Value,
            initialCapital: command.InitialCapital ?? instrument.Value.InitialCapital, currency: currencyEither.Else(instrument.Value.Currency).Value,
            command.MaxPosition, command.MaxOrderMultiplier,
            enableTrading: command.EnableTrading, enableSubscription: command.EnableSubscription, enableUpload: command.EnableUpload, enableContractRoll: command.EnableContractRoll);

        _unitOfWork.StrategyRepository.Add(strategy);
        // Nothing is persisted before this commit, so every earlier return leaves the repository
        // unchanged.
        await _unitOfWork.CommitAsync(cancellationToken);

        return strategy.ToResult();
    }
}
