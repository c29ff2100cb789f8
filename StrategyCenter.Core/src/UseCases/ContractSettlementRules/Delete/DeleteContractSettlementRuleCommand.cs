/*
 * Deletes one settlement rule identified by symbol root and contract month. Both strings are
 * parsed into domain values, and the matching rule is loaded through the unit of work. It is
 * removed and committed only if it exists and has not been triggered. Each failure comes back as
 * an error result rather than an exception.
 */
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.UseCases.ContractSettlementRules.Delete;

public sealed record DeleteContractSettlementRuleCommand(
    string SymbolRoot,
    string ContractMonth
) : ICommand<Result<Domain.ContractSettlementRuleEntity>>;

internal sealed class DeleteContractSettlementRuleCommandHandler(
    Core.Abstractions.IUnitOfWork _unitOfWork
) : ICommandHandler<DeleteContractSettlementRuleCommand, Result<Domain.ContractSettlementRuleEntity>>
{
    [Authorization.AllowAnonymous]
    public async Task<Result<Domain.ContractSettlementRuleEntity>> Handle(
        DeleteContractSettlementRuleCommand command,
        CancellationToken cancellationToken
    )
    {
        // Validate SymbolRoot
        var symbolRootResult = Domain.SymbolRoot.From(command.SymbolRoot);
        // Only the first validation error is returned, and any others are dropped.
        if (symbolRootResult.HasError)
            return symbolRootResult.Errors.First().ToResult<Domain.ContractSettlementRuleEntity>();

        var symbolRoot = symbolRootResult.Value;

        // Validate ContractMonth
        var contractMonthResult = Domain.ContractMonth.From(command.ContractMonth);
        if (contractMonthResult.HasError)
            return contractMonthResult.Errors.First().ToResult<Domain.ContractSettlementRuleEntity>();

        var contractMonth = contractMonthResult.Value;

        // Get existing rule from DB
        var specification = new Domain.Entities.ContractSettlementRules.Specifications.GetContractSettlementRuleSpecification(symbolRoot, contractMonth);
        var ruleMaybe = await _unitOfWork.ContractSettlementRuleRepository.FirstOrDefaultAsync(specification, cancellationToken);
        if (ruleMaybe.IsNull)
            return Domain.DomainErrors.ContractRule.NotFoundSettlementRule(symbolRoot, contractMonth).ToResult<Domain.ContractSettlementRuleEntity>();

        // A rule whose Triggered flag is set cannot be deleted. The null check above must come
        // before this line because this reads Value.
        if (ruleMaybe.Value.Triggered)
            return Domain.DomainErrors.ContractRule.UnableDeleteSettlementRule(symbolRoot, contractMonth).ToResult<Domain.ContractSettlementRuleEntity>();

        // Remove rule from DB
        _unitOfWork.ContractSettlementRuleRepository.Remove(ruleMaybe.Value);
        await _unitOfWork.CommitAsync(cancellationToken);

        // The removed entity is returned so the caller still sees what was deleted after the
        // commit.
        return ruleMaybe.Value.ToResult();
    }
}
