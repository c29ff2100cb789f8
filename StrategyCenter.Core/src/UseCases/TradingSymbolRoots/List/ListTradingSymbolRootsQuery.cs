/*
 * Returns the trading symbol roots that the repository lists, wrapped in a Result, with no
 * filtering, paging or validation.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Entities.TradingSymbolRoots;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.TradingSymbolRoots.List;

public sealed record ListTradingSymbolRootsQuery : IQuery<Result<List<TradingSymbolRootEntity>>>;

internal sealed class ListTradingSymbolRootsQueryHandler(
    IUnitOfWork _unitOfWork)
    : IQueryHandler<ListTradingSymbolRootsQuery, Result<List<TradingSymbolRootEntity>>>
{
    [AllowAnonymous]
    public async Task<Result<List<TradingSymbolRootEntity>>> Handle(
        ListTradingSymbolRootsQuery query,
        CancellationToken cancellationToken)
    {
        // The query record has no members, so there is nothing to validate, and this handler has
        // no error branch of its own. Whatever the repository returns is passed straight to
        // ToResult.
        var foundSymbolRoots = await _unitOfWork.TradingSymbolRootRepository
            .ListAsync(default);

        return foundSymbolRoots.ToResult();
    }
}
