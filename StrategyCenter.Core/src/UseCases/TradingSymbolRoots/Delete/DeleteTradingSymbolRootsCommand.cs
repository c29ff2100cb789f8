/*
 * Deletes one trading symbol root by its key. The raw string is validated into a SymbolRoot, the
 * entity is looked up through the unit of work's repository, removed, and the change is committed.
 * A validation or lookup failure returns an error Result before any write, and on success the
 * removed entity is returned.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.TradingSymbolRoots;

namespace StrategyCenter.Core.UseCases.TradingSymbolRoots.Delete;

public sealed record DeleteTradingSymbolRootsCommand(string SymbolRoot)
    : ICommand<Result<TradingSymbolRootEntity>>;

internal sealed class DeleteTradingSymbolRootsCommandHandler(
    IUnitOfWork _unitOfWork)
    : ICommandHandler<DeleteTradingSymbolRootsCommand, Result<TradingSymbolRootEntity>>
{
    [AllowAnonymous]
    public async Task<Result<TradingSymbolRootEntity>> Handle(
        DeleteTradingSymbolRootsCommand command,
        CancellationToken cancellationToken)
    {
        // Invalid input stops here with only the first validation error, before the repository is
        // called.
        var symbolRootErrorOr = SymbolRoot.From(command.SymbolRoot);
        if (symbolRootErrorOr.HasError)
            return symbolRootErrorOr.Errors.First().ToResult<TradingSymbolRootEntity>();

        var foundSymbolRoot = await _unitOfWork.TradingSymbolRootRepository
            .GetByIdAsync(symbolRootErrorOr.Value, cancellationToken);

        if (!foundSymbolRoot.HasValue)
            return DomainErrors.TradingSymbolRoot.NotFoundTradingSymbolRoot(symbolRootErrorOr.Value).ToResult<TradingSymbolRootEntity>();

        var tradingSymbolRoot = foundSymbolRoot.Value;

        _unitOfWork.TradingSymbolRootRepository.Remove(tradingSymbolRoot);
        // The commit runs after Remove on the same unit of work, so the removal is part of what it
        // persists.
        await _unitOfWork.CommitAsync(cancellationToken);

        return tradingSymbolRoot.ToResult();
    }
}
