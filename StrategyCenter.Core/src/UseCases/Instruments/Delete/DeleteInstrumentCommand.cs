using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;

using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Instruments.Delete;

/// <summary>
/// Comando para eliminar un instrumento financiero.
/// </summary>
/// <param name="SymbolRoot">Símbolo raíz del instrumento financiero.</param>
public sealed record DeleteInstrumentCommand(string SymbolRoot) : ICommand<Result<InstrumentEntity>>;

/// <summary>
/// Manejador del comando para eliminar un instrumento financiero.
/// </summary>
internal sealed class DeleteInstrumentCommandHandler(
    IUnitOfWork _unitOfWork,
    IInstrumentService _instrumentService)
    : ICommandHandler<DeleteInstrumentCommand, Result<InstrumentEntity>>
{
    /// <summary>
    /// Procesa el comando para eliminar un instrumento financiero.
    /// </summary>
    [AllowAnonymous]
    public async Task<Result<InstrumentEntity>> Handle(DeleteInstrumentCommand command, CancellationToken cancellationToken)
    {
        ErrorOr<SymbolRoot> symbolRoot = SymbolRoot.From(command.SymbolRoot);

        if (symbolRoot.HasError)
        {
            return symbolRoot.Errors.First().ToResult<InstrumentEntity>();
        }

        // Loads from the repository, not the cached service, so the entity removed is the tracked
        // database row.
        Maybe<InstrumentEntity> instrumentMaybe = await _unitOfWork.InstrumentRepository
            .GetByIdAsync(symbolRoot.Value, cancellationToken);
        
        if (instrumentMaybe.IsNull)
        {
            return DomainErrors.Instrument.NotFoundInstrument(symbolRoot.Value).ToResult<InstrumentEntity>();
        }

        // Remove only marks the entity; nothing is deleted until CommitAsync succeeds.
        _unitOfWork.InstrumentRepository.Remove(instrumentMaybe.Value);

        // The cache is cleared only after the commit; if the commit throws, the cached copy stays
        // and still matches the database. Clearing first could let a read refill the cache with
        // the row before it is gone.
        await _unitOfWork.CommitAsync(cancellationToken);

        // Limpiar caché para esta entidad específica.
        _instrumentService.ClearCache(symbolRoot.Value);

        // Returns the deleted entity as it was loaded, so the caller can see what was removed.
        return instrumentMaybe.Value;
    }
}
