using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;

using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Instruments.DeleteMarketHours;

/// <summary>
/// Comando para eliminar un horario de mercado.
/// </summary>
/// <param name="Name">Nombre del horario de mercado a eliminar.</param>
public sealed record DeleteMarketHoursCommand(string Name) : ICommand<Result<MarketHoursEntity>>;

/// <summary>
/// Manejador del comando para eliminar un horario de mercado.
/// </summary>
internal sealed class DeleteMarketHoursCommandHandler(
    IUnitOfWork _unitOfWork)
    : ICommandHandler<DeleteMarketHoursCommand, Result<MarketHoursEntity>>
{
    /// <summary>
    /// Procesa el comando para eliminar un horario de mercado.
    /// </summary>
    [AllowAnonymous]
    public async Task<Result<MarketHoursEntity>> Handle(DeleteMarketHoursCommand command, CancellationToken cancellationToken)
    {
        ErrorOr<MarketHoursName> marketHoursName = MarketHoursName.From(command.Name);

        if (marketHoursName.HasError)
        {
            return marketHoursName.Errors.First().ToResult<MarketHoursEntity>();
        }

        Maybe<MarketHoursEntity> marketHoursMaybe = await _unitOfWork.MarketHoursRepository
            .GetByIdAsync(marketHoursName.Value, cancellationToken);
        
        if (marketHoursMaybe.IsNull)
        {
            // A valid name with no stored schedule is a not-found error; the usage check below
            // never runs for it.
            return DomainErrors.Instrument.NotFoundMarketHours(marketHoursName.Value).ToResult<MarketHoursEntity>();
        }

        // Verificar si hay instrumentos que usan este MarketHours.
        bool isUsed = await _unitOfWork.InstrumentRepository
            .AnyAsync(i => i.MarketHoursName == marketHoursName.Value, cancellationToken);
        
        // A schedule referenced by any instrument is never removed, keeping every instrument's
        // MarketHoursName pointing at an existing schedule. The check and the removal are separate
        // steps, so an instrument assigned between them is not seen.
        if (isUsed)
        {
            return DomainErrors.Instrument.MarketHoursIsUsed(marketHoursName.Value).ToResult<MarketHoursEntity>();
        }

        _unitOfWork.MarketHoursRepository.Remove(marketHoursMaybe.Value);

        // Removal takes effect only here; an exception leaves the schedule in place.
        await _unitOfWork.CommitAsync(cancellationToken);

        return marketHoursMaybe.Value;
    }
}
