/*
 * Handles a command that carries one strategy signal. It validates the symbol and builds a
 * StrategySignalEntity from the command's fields. The entity then goes to the unit of work's
 * signal repository to be inserted or updated by Id, and the built entity is returned.
 */
using SeldeVia.SharedKernel.Monads;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.UseCases.StrategySignals.Upsert;

public sealed record UpsertStrategySignalCommand(
    int StrategyId,
    string Symbol,
    decimal Price,
    int Position,
    DateTime KbarDatetime,
    DateTime FileWriteDatetime) : ICommand<Result<StrategySignalEntity>>;

public sealed class UpsertStrategySignalCommandHandler : ICommandHandler<UpsertStrategySignalCommand, Result<StrategySignalEntity>>
{
    private IUnitOfWork _unitOfWork;
    public UpsertStrategySignalCommandHandler(IUnitOfWork _unitOfWork)
    {
        this._unitOfWork = _unitOfWork;
    }

    [AllowAnonymous]
    public async Task<Result<StrategySignalEntity>> Handle(UpsertStrategySignalCommand command, CancellationToken cancellationToken)
    {
        // Only the symbol can fail validation; StrategyId.From always gives an id.
        var strategyId = StrategyId.From(command.StrategyId);
        var symbolErrorOr = Symbol.From(command.Symbol);

        // When the symbol fails validation, only its first error is returned and nothing reaches
        // the repository.
        if (symbolErrorOr.HasError)
            return symbolErrorOr.Errors.First().ToResult<StrategySignalEntity>();

        var symbol = symbolErrorOr.Value;

        var item = StrategySignalEntity.Create(
            strategyId,
            symbol,
            command.Price,
            command.Position,
            command.KbarDatetime,
            command.FileWriteDatetime);

        // The key selector s => s.Id tells the repository which entity property decides whether a
        // row is updated or inserted.
        await _unitOfWork.StrategySignalRepository.Upsert(item, s => s.Id);

        // The result wraps the entity as built here, not a row read back from storage.
        return item.ToResult();
    }
}
