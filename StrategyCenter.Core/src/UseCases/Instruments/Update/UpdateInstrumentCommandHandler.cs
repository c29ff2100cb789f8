/*
 * Applies a partial update to one instrument, found by its validated symbol root. Each optional
 * field is validated and set only when supplied, and the first failing check returns its first
 * error before anything is committed. A market hours change also requires that the named market
 * hours record exists. After the unit of work commits, the instrument service cache for that
 * symbol root is cleared and the updated entity is returned.
 */
using System.Threading;
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Specifications;

namespace StrategyCenter.Core.UseCases.Instruments.Update;

internal sealed class UpdateInstrumentCommandHandler(
    IUnitOfWork _unitOfWork,
    IInstrumentService _instrumentService)
    : ICommandHandler<UpdateInstrumentCommand, Result<InstrumentEntity>>
{
    [AllowAnonymous]
    public async Task<Result<InstrumentEntity>> Handle(UpdateInstrumentCommand command,
        CancellationToken cancellationToken)
    {
        // The symbol root is both validated input and the repository key, so an invalid value
        // fails before any lookup and returns only its first error.
        var errorOrSymbolRoot = SymbolRoot.From(command.SymbolRoot);
        if (errorOrSymbolRoot.HasError)
        {
            return errorOrSymbolRoot.Errors.First().ToResult<InstrumentEntity>();
        }

        var instrumentMaybe = await _unitOfWork.InstrumentRepository.GetByIdAsync(errorOrSymbolRoot.Value, cancellationToken);
        if (instrumentMaybe.IsNull)
        {
            return DomainErrors.Instrument.NotFoundInstrument(errorOrSymbolRoot.Value).ToResult<InstrumentEntity>();
        }

        // Setters below change this entity as they go, so a later validation failure can return
        // after earlier fields were set, but that early return skips Update and CommitAsync.
        var instrument = instrumentMaybe.Value;

        // Update MarketHoursName if provided
        if (!string.IsNullOrWhiteSpace(command.MarketHoursName))
        {
            var errorOrMarketHoursName = MarketHoursName.From(command.MarketHoursName);
            if (errorOrMarketHoursName.HasError)
            {
                return errorOrMarketHoursName.Errors.First().ToResult<InstrumentEntity>();
            }

            // Verify MarketHours exists
            var marketHoursExists = await _unitOfWork.MarketHoursRepository.AnyAsync(mh => mh.Id == errorOrMarketHoursName.Value, cancellationToken);
            if (!marketHoursExists)
            {
                return DomainErrors.Instrument.NotFoundMarketHours(errorOrMarketHoursName.Value).ToResult<InstrumentEntity>();
            }

            // This is set only after the existence check, so this handler never gives an
            // instrument a market hours name that has no matching record.
            instrument.SetMarketHoursName(errorOrMarketHoursName.Value);
        }

        // Update optional fields if provided
        if (command.CurrentContractMonth is not null)
        {
            // Unlike market hours, this field is skipped only on null, so an empty or blank string
            // still goes through ContractMonth.From and its validation.
            var errorOrCurrentContractMonth = ContractMonth.From(command.CurrentContractMonth);
            if (errorOrCurrentContractMonth.HasError)
            {
                return errorOrCurrentContractMonth.Errors.First().ToResult<InstrumentEntity>();
            }
            instrument.SetContractMonth(errorOrCurrentContractMonth.Value);
        }

        if (command.SlippagePoint.HasValue)
        {
            var errorOrSlippagePoint = SlippagePoint.From(command.SlippagePoint.Value);
            if (errorOrSlippagePoint.HasError)
            {
                return errorOrSlippagePoint.Errors.First().ToResult<InstrumentEntity>();
            }
            instrument.SetSlippagePoint(errorOrSlippagePoint.Value);
        }

        if (command.Commission.HasValue)
        {
            var errorOrCommission = Commission.From(command.Commission.Value);
            if (errorOrCommission.HasError)
            {
                return errorOrCommission.Errors.First().ToResult<InstrumentEntity>();
            }
            instrument.SetCommission(errorOrCommission.Value);
        }

        // Update Currency if provided
        if (!string.IsNullOrWhiteSpace(command.Currency))
        {
            // A name that yields no currency is ignored rather than reported, and the existing
            // currency stays without an error being returned.
            var currencyMaybe = Currency.FromName(command.Currency, true);
            if (currencyMaybe.HasValue)
            {
                instrument.SetCurrency(currencyMaybe.Value);
            }
        }

        // Update simple properties
        instrument
            .SetDisplayName(command.DisplayName ?? instrument.DisplayName)
            .SetExchange(command.Exchange ?? instrument.Exchange)
            .SetNumOfDisplayContracts(command.NumOfDisplayContracts ?? instrument.NumOfDisplayContracts)
            .SetAvailableContracts(command.AvailableContracts ?? instrument.AvailableContracts.ToList())
            .SetTradingSymbolRoots(command.TradingSymbolRoots ?? instrument.TradingSymbolRoots.ToList())
            .SetPriceTick(command.PriceTick ?? instrument.PriceTick)
            .SetBigPointValue(command.BigPointValue ?? instrument.BigPointValue)
            .SetInitialCapital(command.InitialCapital ?? instrument.InitialCapital)
            .SetMargin(command.Margin ?? instrument.Margin)
            .SetEnableDisplay(command.EnableDisplay ?? instrument.EnableDisplay)
            .SetEnableTrading(command.EnableTrading ?? instrument.EnableTrading)
            .SetUpdatedDatetime();

        // In the chain above, each null command field falls back to the current value. For
        // example, a null DisplayName rewrites the same name, while an empty AvailableContracts
        // list is not null and replaces the contracts with none. SetUpdatedDatetime runs even when
        // nothing changed.
        _unitOfWork.InstrumentRepository.Update(instrument);
        await _unitOfWork.CommitAsync(cancellationToken);

        // Clear cache after update
        _instrumentService.ClearCache(errorOrSymbolRoot.Value);

        // The cache is cleared only after CommitAsync completes, so an exception during commit
        // leaves it untouched. The returned entity is the in-memory instrument after all setters.
        return instrument.ToResult();
    }
}
