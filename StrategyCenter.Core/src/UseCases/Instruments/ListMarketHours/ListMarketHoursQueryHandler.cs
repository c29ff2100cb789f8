using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;

using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Instruments.ListMarketHours;

/// <summary>
/// Maneja la consulta para listar todos los horarios de mercado.
/// </summary>
internal sealed class ListMarketHoursQueryHandler(
    IUnitOfWork _unitOfWork)
    : IQueryHandler<ListMarketHoursQuery, Result<List<MarketHoursEntity>>>
{
    /// <summary>
    /// Procesa la consulta para listar todos los horarios de mercado.
    /// </summary>
    [AllowAnonymous]
    public async Task<Result<List<MarketHoursEntity>>> Handle(ListMarketHoursQuery query, CancellationToken cancellationToken)
    {
        // Returns every stored schedule with no filter or paging; an empty table yields a
        // successful empty list rather than an error.
        return await _unitOfWork.MarketHoursRepository.ListAsync(cancellationToken).ToResult();
    }
}
