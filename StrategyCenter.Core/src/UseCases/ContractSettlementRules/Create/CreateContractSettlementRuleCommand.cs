/*
 * Creates a settlement rule for a symbol root and contract month, but only if none exists yet for
 * that pair. The handler turns both strings into value objects and asks the repository whether a
 * matching rule already exists. It then builds the entity with its schedule time, sets the
 * settlement price if one is given, adds the entity and commits.
 */
using System.ComponentModel.DataAnnotations;
using SeldeVia.SharedKernel.Monads;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.ContractSettlementRules.Specifications;
using static StrategyCenter.Core.Domain.DomainErrors;

namespace StrategyCenter.Core.UseCases.ContractSettlementRules.Create;

public sealed record CreateContractSettlementRuleCommand(
    [Required] string SymbolRoot,
    [Required] string ContractMonth,
    decimal? SettlementPrice,
    [Required] DateTime ScheduleDatetime)
    : ICommand<Result<ContractSettlementRuleEntity>>;

internal sealed class CreateContractSettlementRuleCommandHandler(IUnitOfWork _unitOfWork) : ICommandHandler<CreateContractSettlementRuleCommand, Result<ContractSettlementRuleEntity>>
{
    [AllowAnonymous]
    public async Task<Result<ContractSettlementRuleEntity>> Handle(CreateContractSettlementRuleCommand command, CancellationToken cancellationToken)
    {
        // Inputs are checked in order, symbol root first. The first failure returns its first
        // error, and nothing reaches the repository.
        var symbolRootResult = SymbolRoot.From(command.SymbolRoot);
        if (symbolRootResult.HasError)
            return symbolRootResult.Errors.First().ToResult<ContractSettlementRuleEntity>();

        var symbolRoot = symbolRootResult.Value;

        var contractMonthResult = ContractMonth.From(command.ContractMonth);
        if (contractMonthResult.HasError)
            return contractMonthResult.Errors.First().ToResult<ContractSettlementRuleEntity>();

        var contractMonth = contractMonthResult.Value;

        var ruleSpecification = new GetContractSettlementRuleSpecification(symbolRoot, contractMonth);

        // The existence check runs before the entity is built, so a duplicate symbol root and
        // month pair returns an already-exists error and nothing is added or committed.
        if (await _unitOfWork.ContractSettlementRuleRepository.AnyAsync(ruleSpecification, cancellationToken))
            return ContractRule.SettlementRuleAlreadyExists(symbolRoot, contractMonth).ToResult<ContractSettlementRuleEntity>();

        var contractSettlementRule = ContractSettlementRuleEntity.Create(symbolRoot, contractMonth, command.ScheduleDatetime);

        // SettlementPrice is optional and is set after Create. When it is null, the entity keeps
        // whatever price Create gave it.
        if (command.SettlementPrice.HasValue)
            contractSettlementRule.SetSettlementPrice(command.SettlementPrice.Value);

        _unitOfWork.ContractSettlementRuleRepository.Add(contractSettlementRule);

        // The result is the same instance that was passed to Add, returned after the commit
        // finishes.
        await _unitOfWork.CommitAsync(cancellationToken);

        return contractSettlementRule.ToResult();
    }
}
