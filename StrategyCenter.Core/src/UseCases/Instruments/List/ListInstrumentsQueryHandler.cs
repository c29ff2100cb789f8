/*
 * Answers the instrument list query by running a fixed specification against the instrument
 * repository and wrapping whatever list comes back in a Result.
 */
using System.Threading;
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Specifications;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Instruments.List;

internal sealed class ListInstrumentsQueryHandler(
    IUnitOfWork _unitOfWork)
    : IQueryHandler<ListInstrumentsQuery, Result<List<InstrumentEntity>>>
{
    [AllowAnonymous]
    public async Task<Result<List<InstrumentEntity>>> Handle(ListInstrumentsQuery query,
        CancellationToken cancellationToken)
    {
        var spec = new ListInstrumentsSpecification();
        // The specification takes no query input, so every call runs the same lookup.
        var instruments = await _unitOfWork.InstrumentRepository.ListAsync(spec, cancellationToken);

        return instruments.ToResult();
    }
}
