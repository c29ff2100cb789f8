/*
 * Applies a partial update to an existing contract roll rule, found by its symbol root and
 * previous contract month. The handler turns both key strings into value objects and loads the
 * rule through the unit of work's repository. It then applies only the optional fields the command
 * supplies, passes the rule to the repository's Update, commits, and returns the same entity. A
 * parse failure, a missing rule or an invalid next month ends the handler early with a failed
 * result, before anything is committed.
 */
using System.ComponentModel.DataAnnotations;
using SeldeVia.SharedKernel.Monads;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.ContractRollRules.Specifications;
using static StrategyCenter.Core.Domain.DomainErrors;

namespace StrategyCenter.Core.UseCases.ContractRollRules.Update;

public sealed record UpdateContractRollRuleCommand(
    [Required] string SymbolRoot,
    [Required] string PreviousContractMonth,
    string? NextContractMonth,
    decimal? PreviousContractPrice,
    decimal? NextContractPrice,
    DateTime? ScheduleDatetime,
    bool? Triggered)
    : ICommand<Result<ContractRollRuleEntity>>;

internal sealed class UpdateContractRollRuleCommandHandler(IUnitOfWork _unitOfWork) : ICommandHandler<UpdateContractRollRuleCommand, Result<ContractRollRuleEntity>>
{
    [AllowAnonymous]
    public async Task<Result<ContractRollRuleEntity>> Handle(UpdateContractRollRuleCommand command, CancellationToken cancellationToken)
    {
        // The keys are checked in order, symbol root first. The first key that fails returns only
        // its first error, and any later inputs are not checked.
        var symbolRootResult = SymbolRoot.From(command.SymbolRoot);
        if (symbolRootResult.HasError)
            return symbolRootResult.Errors.First().ToResult<ContractRollRuleEntity>();

        var symbolRoot = symbolRootResult.Value;

        var previousContractMonthResult = ContractMonth.From(command.PreviousContractMonth);
        if (previousContractMonthResult.HasError)
            return previousContractMonthResult.Errors.First().ToResult<ContractRollRuleEntity>();

        var previousContractMonth = previousContractMonthResult.Value;

        var ruleSpecification = new GetContractRollRuleSpecification(symbolRoot, previousContractMonth);
        var ruleMaybe = await _unitOfWork.ContractRollRuleRepository.FirstOrDefaultAsync(ruleSpecification, cancellationToken);
        // A missing rule returns a not-found error that names both keys. No setter runs and
        // nothing is committed.
        if (ruleMaybe.IsNull)
            return ContractRule.NotFoundRollRule(symbolRoot, previousContractMonth).ToResult<ContractRollRuleEntity>();

        // A null, empty or whitespace next month counts as not supplied, so the stored value is
        // kept and not cleared.
        if (string.IsNullOrWhiteSpace(command.NextContractMonth) is false)
        {
            var nextContractMonthResult = ContractMonth.From(command.NextContractMonth);
            if (nextContractMonthResult.HasError)
                return nextContractMonthResult.Errors.First().ToResult<ContractRollRuleEntity>();

            // A rule cannot roll into the month it rolls from. If the next month parses to the
            // same value as the previous month, the update is rejected before any setter runs.
            if (nextContractMonthResult.Value == previousContractMonth)
                return ContractRule.SameContractMonth().ToResult<ContractRollRuleEntity>();

            ruleMaybe.Value.SetNextContractMonth(nextContractMonthResult.Value);
        }

        // Each nullable field is applied only when it has a value, so a null leaves the stored
        // value as it was. This command cannot clear a field.
        if (command.PreviousContractPrice.HasValue)
            ruleMaybe.Value.SetPreviousContractPrice(command.PreviousContractPrice.Value);

        if (command.NextContractPrice.HasValue)
            ruleMaybe.Value.SetNextContractPrice(command.NextContractPrice.Value);

        if (command.ScheduleDatetime.HasValue)
            ruleMaybe.Value.SetScheduleDatetime(command.ScheduleDatetime.Value);

        if (command.Triggered.HasValue)
            ruleMaybe.Value.SetTriggered(command.Triggered.Value);

        _unitOfWork.ContractRollRuleRepository.Update(ruleMaybe.Value);

        // The commit comes after Update. The returned entity is the instance that was loaded and
        // then changed.
        await _unitOfWork.CommitAsync(cancellationToken);

        return ruleMaybe.Value.ToResult();
    }
}
