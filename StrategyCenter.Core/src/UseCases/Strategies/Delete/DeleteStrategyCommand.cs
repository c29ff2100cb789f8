/*
 * Deletes a strategy for an account and returns the deleted entity. The handler first parses the
 * account string, then asks the strategy service to check permission and load the strategy. If
 * either step fails, it returns an error result and nothing is removed. Otherwise it bulk-removes
 * the matching transactions and signals, marks the strategy for removal, and calls CommitAsync
 * through the unit of work.
 */
using SeldeVia.SharedKernel.Monads;
using MediatR;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.UseCases.Common;
using Microsoft.AspNetCore.Authorization;

namespace StrategyCenter.Core.UseCases.Strategies.Delete;

public sealed record DeleteStrategyCommand(
	string Account,
	int StrategyId,
	bool HasWritePermission
) : ICommand<Result<StrategyEntity>>;

public sealed class DeleteStrategyCommandHandler : ICommandHandler<DeleteStrategyCommand, Result<StrategyEntity>>
{
	private readonly IUnitOfWork _unitOfWork;
	private readonly IStrategyService _strategyService;

	public DeleteStrategyCommandHandler(
		IUnitOfWork _unitOfWork,
		IStrategyService _strategyService)
	{
		this._unitOfWork = _unitOfWork;
		this._strategyService = _strategyService;
	}

	[AllowAnonymous]
	public async Task<Result<StrategyEntity>> Handle(DeleteStrategyCommand command, CancellationToken cancellationToken)
	{
		var accountResult = UserAccount.From(command.Account);
		if (accountResult.HasError)
		{
			// If the account string yields several errors, only the first one is returned.
			return accountResult.Errors.First().ToResult<StrategyEntity>();
		}
		var strategyId = Domain.StrategyId.From(command.StrategyId);
		var strategy = await _strategyService.VerifyPermissionAndGetAsync(strategyId, accountResult.Value, command.HasWritePermission, cancellationToken);
		// Any null result from the service is reported as not found, whatever the cause inside the
		// service.
		if (strategy.IsNull)
			return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<StrategyEntity>();

		// Dependent transaction and signal rows are removed before the strategy itself, and
		// CommitAsync is the last step.
		await _unitOfWork.TransactionRepository.BulkRemoveAsync(o => o.StrategyId == strategyId);
		await _unitOfWork.StrategySignalRepository.BulkRemoveAsync(s => s.Id == strategyId);

		_unitOfWork.StrategyRepository.Remove(strategy.Value);
		await _unitOfWork.CommitAsync(cancellationToken);

		return strategy.Value.ToResult();
	}
}
