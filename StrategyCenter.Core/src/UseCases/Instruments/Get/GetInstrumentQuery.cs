using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;

using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Instruments.Get;

/// <summary>
/// Consulta para obtener un instrumento financiero por su SymbolRoot.
/// </summary>
/// <param name="SymbolRoot">Símbolo raíz del instrumento financiero.</param>
public sealed record GetInstrumentQuery(string SymbolRoot) : IQuery<Result<InstrumentEntity>>;

/// <summary>
/// Manejador de la consulta para obtener un instrumento financiero.
/// </summary>
internal sealed class GetInstrumentQueryHandler(
    IInstrumentService _instrumentService)
    : IQueryHandler<GetInstrumentQuery, Result<InstrumentEntity>>
{
    /// <summary>
    /// Procesa la consulta para obtener un instrumento financiero.
    /// </summary>
    [AllowAnonymous]
    public async Task<Result<InstrumentEntity>> Handle(GetInstrumentQuery query, CancellationToken cancellationToken)
    {
        // The raw string is validated into a SymbolRoot before any lookup, so malformed input
        // never reaches the service.
        ErrorOr<SymbolRoot> symbolRoot = SymbolRoot.From(query.SymbolRoot);

        if (symbolRoot.HasError)
        {
            // Only the first validation error is reported; any further errors from SymbolRoot.From
            // are dropped.
            return symbolRoot.Errors.First().ToResult<InstrumentEntity>();
        }

        // Goes through the instrument service rather than the repository, passing true, so reads
        // here may be served from the cache that delete clears.
        Maybe<InstrumentEntity> instrumentMaybe = await _instrumentService
            .GetBySymbolRootAsync(symbolRoot.Value, true, cancellationToken);

        if (instrumentMaybe.IsNull)
        {
            // A well-formed symbol with no matching instrument becomes a not-found error instead
            // of a null value.
            return DomainErrors.Instrument.NotFoundInstrument(symbolRoot.Value).ToResult<InstrumentEntity>();
        }

        return instrumentMaybe.Value;
    }
}
