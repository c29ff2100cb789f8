/*
 * Renames an existing trading symbol root. The key string is validated into a SymbolRoot, the
 * entity is loaded, its name is set through SetName, and the entity is passed to the repository's
 * Update before committing. Validation and not-found failures return an error Result before any
 * write.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.TradingSymbolRoots;

namespace StrategyCenter.Core.UseCases.TradingSymbolRoots.Update;

public sealed record UpdateTradingSymbolRootsCommand(string SymbolRoot, string Name)
    : ICommand<Result<TradingSymbolRootEntity>>;

internal sealed class UpdateTradingSymbolRootsCommandHandler(
    IUnitOfWork _unitOfWork)
    : ICommandHandler<UpdateTradingSymbolRootsCommand, Result<TradingSymbolRootEntity>>
{
    [AllowAnonymous]
    public async Task<Result<TradingSymbolRootEntity>> Handle(
        UpdateTradingSymbolRootsCommand command,
        CancellationToken cancellationToken)
    {
        var symbolRootErrorOr = SymbolRoot.From(command.SymbolRoot);
        if (symbolRootErrorOr.HasError)
            return symbolRootErrorOr.Errors.First().ToResult<TradingSymbolRootEntity>();

        var foundSymbolRoot = await _unitOfWork.TradingSymbolRootRepository
            .GetByIdAsync(symbolRootErrorOr.Value, cancellationToken);

        if (!foundSymbolRoot.HasValue)
            return DomainErrors.TradingSymbolRoot.NotFoundTradingSymbolRoot(symbolRootErrorOr.Value).ToResult<TradingSymbolRootEntity>();

        var tradingSymbolRoot = foundSymbolRoot.Value;
        // A null Name keeps the current name, so SetName still runs but with the stored value. An
        // empty string is not null and is passed on as it is.
        tradingSymbolRoot.SetName(command.Name ?? tradingSymbolRoot.Name);

        _unitOfWork.TradingSymbolRootRepository.Update(tradingSymbolRoot);
        // Update and the commit share one unit of work, so the new name is saved only by this
        // commit.
        await _unitOfWork.CommitAsync(cancellationToken);

        return tradingSymbolRoot.ToResult();
    }
}
