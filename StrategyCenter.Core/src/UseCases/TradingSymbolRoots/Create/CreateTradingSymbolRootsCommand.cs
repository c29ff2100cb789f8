/*
 * Creates a trading symbol root. The code is upper-cased and validated, and it is rejected if a
 * root with that id already exists. Otherwise the new root is added through the unit of work and
 * committed.
 */
using SeldeVia.SharedKernel.Monads;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.TradingSymbolRoots;

namespace StrategyCenter.Core.UseCases.TradingSymbolRoots.Create;

public sealed record CreateTradingSymbolRootsCommand(string SymbolRoot, string Name)
 : ICommand<Result<TradingSymbolRootEntity>>;

internal sealed class CreateTradingSymbolRootsCommandHandler : ICommandHandler<CreateTradingSymbolRootsCommand, Result<TradingSymbolRootEntity>>
{
 private IUnitOfWork _unitOfWork;
 public CreateTradingSymbolRootsCommandHandler(IUnitOfWork _unitOfWork)
 {
  this._unitOfWork = _unitOfWork;
 }
 
 [AllowAnonymous]
 public async Task<Result<TradingSymbolRootEntity>> Handle(CreateTradingSymbolRootsCommand command, CancellationToken cancellationToken)
 {
  // Upper-casing before validation turns input such as "es" into "ES", so differently cased inputs
  // yield the same root and meet the same existence check.
  var symbolRootErrorOr = SymbolRoot.From(command.SymbolRoot.ToUpper());

  if (symbolRootErrorOr.HasError)
   return symbolRootErrorOr.Errors.First().ToResult<TradingSymbolRootEntity>();

  // Must not already exist
  var exists = await _unitOfWork.TradingSymbolRootRepository
   .AnyAsync(s => s.Id == symbolRootErrorOr.Value, cancellationToken);

  // A duplicate returns a domain error naming the root instead of throwing, and nothing is added.
  if (exists)
   return DomainErrors.TradingSymbolRoot.TradingSymbolRootAlreadyExists(symbolRootErrorOr.Value)
    .ToResult<TradingSymbolRootEntity>();

  var newItemEntity = TradingSymbolRootEntity.Create(symbolRootErrorOr.Value, command.Name);
  _unitOfWork.TradingSymbolRootRepository.Add(newItemEntity);

  // The new entity is returned only after CommitAsync completes.
  await _unitOfWork.CommitAsync(cancellationToken);

  return newItemEntity.ToResult();
 }
}
