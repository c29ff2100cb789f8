/*
 * Deletes a strategy's tag after validating the caller's account, checking through the strategy
 * service that the strategy is available to that account, and validating the tag name. It then
 * looks up the tag by the combined strategy-and-name key, removes it through the unit of work,
 * commits, and returns the removed entity.
 */
using SeldeVia.SharedKernel.Monads;
using SeldeVia.SharedKernel.Specifications;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Specifications;

namespace StrategyCenter.Core.UseCases.Strategies.DeleteTag;

internal sealed class DeleteTagCommandHandler(IUnitOfWork _unitOfWork, IStrategyService _strategyService)
    : ICommandHandler<DeleteTagCommand, Result<StrategyTagEntity>>
{
    [AllowAnonymous]
    public async Task<Result<StrategyTagEntity>> Handle(DeleteTagCommand command, CancellationToken cancellationToken)
    {
        var strategyId = StrategyId.From(command.StrategyId);

        var account = UserAccount.From(command.Account);
        if (account.HasError)
        {
            // Only the first validation error is reported.
            return account.Errors.First().ToResult<StrategyTagEntity>();
        }

        // Verify strategy exists and user has write permission
        var permissionResult = await _strategyService.VerifyPermissionAndGetAsync(strategyId, account.Value, command.HasWritePermission, cancellationToken);

        // Any null result from the service is reported as strategy not found, whatever its cause.
        if (permissionResult.IsNull)
        {
            return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<StrategyTagEntity>();
        }

        var tagName = TagName.From(command.TagName);
        if (tagName.HasError)
        {
            return tagName.Errors.First().ToResult<StrategyTagEntity>();
        }

        // The key combines strategy id and tag name, so a tag with the same name on another
        // strategy is not matched.
        var strategyTagId = StrategyTagId.From(strategyId, tagName.Value);
        var specification = new GetStrategyTagSpecification(strategyTagId);
        var strategyTagMaybe = await _unitOfWork.StrategyTagRepository.FirstOrDefaultAsync(specification, cancellationToken);

        if (strategyTagMaybe.IsNull)
        {
            return DomainErrors.Strategy.NotFoundStrategyTag(strategyTagId).ToResult<StrategyTagEntity>();
        }

        _unitOfWork.StrategyTagRepository.Remove(strategyTagMaybe.Value);
        await _unitOfWork.CommitAsync(cancellationToken);

        // Returns the entity that was just deleted.
        return strategyTagMaybe.Value.ToResult<StrategyTagEntity>();
    }
}
