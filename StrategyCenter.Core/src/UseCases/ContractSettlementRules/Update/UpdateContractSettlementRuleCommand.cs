/*
 * Partially updates one settlement rule found by symbol root and contract month. After both keys
 * parse and the rule is loaded, settlement price, schedule datetime and triggered status are each
 * changed only when the command supplies them. The entity is then marked updated and committed.
 * Unlike deletion, a triggered rule is not refused here.
 */
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.UseCases.ContractSettlementRules.Update;

public sealed record UpdateContractSettlementRuleCommand(
    string SymbolRoot,
    string ContractMonth,
    decimal? SettlementPrice,
    DateTime? ScheduleDatetime,
    bool? Triggered
) : ICommand<Result<Domain.ContractSettlementRuleEntity>>;

internal sealed class UpdateContractSettlementRuleCommandHandler(
    Core.Abstractions.IUnitOfWork _unitOfWork
) : ICommandHandler<UpdateContractSettlementRuleCommand, Result<Domain.ContractSettlementRuleEntity>>
{
    [Authorization.AllowAnonymous]
    public async Task<Result<Domain.ContractSettlementRuleEntity>> Handle(
        UpdateContractSettlementRuleCommand command,
        CancellationToken cancellationToken
    )
    {
        // Validate SymbolRoot
        var symbolRootResult = Domain.SymbolRoot.From(command.SymbolRoot);
        // Validation stops at the first failing key and returns only its first error, so a bad
        // symbol root hides any problem with the contract month.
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

        // Update settlement price
        if (command.SettlementPrice.HasValue)
        {
            ruleMaybe.Value.SetSettlementPrice(command.SettlementPrice.Value);
        }

        // Update schedule datetime
        if (command.ScheduleDatetime.HasValue)
        {
            ruleMaybe.Value.SetScheduleDatetime(command.ScheduleDatetime.Value);
        }

        // Update triggered status
        if (command.Triggered.HasValue)
        {
            // Triggered can be set back to false here, which lets the delete handler remove the
            // rule again.
            ruleMaybe.Value.SetTriggered(command.Triggered.Value);
        }

        // Save changes
        _unitOfWork.ContractSettlementRuleRepository.Update(ruleMaybe.Value);
        await _unitOfWork.CommitAsync(cancellationToken);

        return ruleMaybe.Value.ToResult();
    }
}
