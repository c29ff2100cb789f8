/*
 * Creates and saves a new instrument from a command. The handler validates the raw fields, checks
 * that the symbol root is unused and that the named market hours exist, builds the entity,
 * optionally sets its contract month, then adds it and commits. The first failure returns its
 * error as a failed Result before anything is added.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases.Instruments.Create;

/// <summary>
/// CurrentContractMonth, EnableDisplay and EnableTrading may be null; a null or whitespace contract
/// month leaves the month unset.
/// </summary>
public sealed record CreateInstrumentCommand(
    string SymbolRoot,
    string MarketHoursName,
    string DisplayName,
    string Exchange,
    string? CurrentContractMonth,
    int NumOfDisplayContracts,
    List<string> TradingSymbolRoots,
    decimal Commission,
    decimal SlippagePoint,
    decimal PriceTick,
    decimal BigPointValue,
    string Currency,
    decimal InitialCapital,
    decimal Margin,
    bool? EnableDisplay,
    bool? EnableTrading
) : ICommand<Result<InstrumentEntity>>;

internal sealed class CreateInstrumentCommandHandler : ICommandHandler<CreateInstrumentCommand, Result<InstrumentEntity>>
{
    private IUnitOfWork _unitOfWork;

    public CreateInstrumentCommandHandler(IUnitOfWork _unitOfWork)
    {
        this._unitOfWork = _unitOfWork;
    }

    [AllowAnonymous]
    public async Task<Result<InstrumentEntity>> Handle(CreateInstrumentCommand command, CancellationToken cancellationToken)
    {
        #region Validation 

        // The validated symbol root is also the instrument's Id, so the existence check compares
        // against it.
        var symbolRoot = SymbolRoot.From(command.SymbolRoot);
        if (symbolRoot.HasError)
        {
            // Only the first error is returned, even if From reports several.
            return symbolRoot.Errors.First().ToResult<InstrumentEntity>();
        }

        //Check Instrument Id is exists
        var instrumentExists = await _unitOfWork.InstrumentRepository.AnyAsync(i => i.Id == symbolRoot.Value, cancellationToken);
        if (instrumentExists)
        {
            return DomainErrors.Instrument.InstrumentAlreadyExists(symbolRoot.Value).ToResult<InstrumentEntity>();
        }

        var marketHoursName = MarketHoursName.From(command.MarketHoursName);
        if (marketHoursName.HasError)
        {
            return marketHoursName.Errors.First().ToResult<InstrumentEntity>();
        }

        var marketHoursExists = await _unitOfWork.MarketHoursRepository.AnyAsync(mh => mh.Id == marketHoursName.Value, cancellationToken);
        // Unlike the symbol root check, the market hours record must already exist, since the
        // instrument refers to it by name.
        if (!marketHoursExists)
        {
            return DomainErrors.Instrument.NotFoundMarketHours(marketHoursName.Value).ToResult<InstrumentEntity>();
        }

        var commission = Commission.From(command.Commission);
        if (commission.HasError)
        {
            return commission.Errors.First().ToResult<InstrumentEntity>();
        }

        var slippagePoint = SlippagePoint.From(command.SlippagePoint);
        if (slippagePoint.HasError)
        {
            return slippagePoint.Errors.First().ToResult<InstrumentEntity>();
        }

        var currency = Currency.FromName(command.Currency, true);
        // A currency name that matches nothing gives a null result, reported as
        // NoMatchedCurrencyEnum.
        if (currency.IsNull)
        {
            return DomainErrors.Common.NoMatchedCurrencyEnum().ToResult<InstrumentEntity>();
        }

        #endregion

        var instrument = InstrumentEntity.Create(symbolRoot.Value, marketHoursName.Value, command.DisplayName, command.Exchange, command.NumOfDisplayContracts, command.TradingSymbolRoots, commission.Value, slippagePoint.Value, command.PriceTick, command.BigPointValue, currency.Value, command.InitialCapital, command.Margin, command.EnableDisplay, command.EnableTrading);

        // The contract month is validated after the entity is built; on error the method returns
        // before Add, so the entity is discarded unsaved.
        if (!string.IsNullOrWhiteSpace(command.CurrentContractMonth)){
            var contractMonth = ContractMonth.From(command.CurrentContractMonth);
            if (contractMonth.HasError)
            {
                return contractMonth.Errors.First().ToResult<InstrumentEntity>();
            }

            instrument.SetContractMonth(contractMonth.Value);
        }

        _unitOfWork.InstrumentRepository.Add(instrument);
        // The result is returned only after the commit finishes.
        await _unitOfWork.CommitAsync(cancellationToken);

        return instrument.ToResult();
    }
}
