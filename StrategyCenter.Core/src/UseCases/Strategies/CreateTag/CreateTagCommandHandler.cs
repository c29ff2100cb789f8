/*
 * Adds a named tag to a strategy after checks that each return the first failure as an error
 * result. The account must parse, and the strategy service must return the strategy for that
 * account and write flag. The tag name must then parse, and the strategy and tag pair must not
 * already exist. The new tag is then added and committed through the unit of work.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Specifications;

namespace StrategyCenter.Core.UseCases.Strategies.CreateTag;

internal sealed class CreateTagCommandHandler(IUnitOfWork _unitOfWork, IStrategyService _strategyService) : ICommandHandler<CreateTagCommand, Result<StrategyTagEntity>>
{
    private readonly IUnitOfWork _unitOfWork = _unitOfWork;
    private readonly IStrategyService _strategyService = _strategyService;

    [AllowAnonymous]
    public async Task<Result<StrategyTagEntity>> Handle(CreateTagCommand command, CancellationToken cancellationToken)
    {
        var strategyId = StrategyId.From(command.StrategyId);

        var userAccount = UserAccount.From(command.Account);
        if (userAccount.HasError)
            return userAccount.Errors.First().ToResult<StrategyTagEntity>();

        var strategy = await _strategyService.VerifyPermissionAndGetAsync(strategyId, userAccount.Value, command.HasWritePermission, cancellationToken);
        // Any null from the permission-checking lookup is reported as not found, whatever caused
        // it.
        if (strategy.IsNull)
            return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<StrategyTagEntity>();

        var tagName = TagName.From(command.TagName);
        if (tagName.HasError)
            return tagName.Errors.First().ToResult<StrategyTagEntity>();
        // The key combines strategy and tag name, so one name may tag many strategies but only
        // once per strategy.
        var strategyTagId = StrategyTagId.From(strategyId, tagName.Value);

        var spec = new GetStrategyTagSpecification(strategyTagId);
        var isExists = await _unitOfWork.StrategyTagRepository.AnyAsync(spec, cancellationToken);
        if (isExists) return DomainErrors.Strategy.StrategyTagAlreadyExists(strategyTagId).ToResult<StrategyTagEntity>();

        var strategyTag = StrategyTagEntity.Create(strategyId, tagName.Value);
        _unitOfWork.StrategyTagRepository.Add(strategyTag);
        // The commit runs only after the duplicate check passes, so earlier returns persist
        // nothing.
        await _unitOfWork.CommitAsync(cancellationToken);

        return strategyTag.ToResult();
    }
}
