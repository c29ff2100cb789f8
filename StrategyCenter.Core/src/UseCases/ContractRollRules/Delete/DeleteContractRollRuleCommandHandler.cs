/*
 * Deletes one contract roll rule identified by symbol root and previous contract month, using the
 * same specification that creation uses for its duplicate check. Inputs are parsed first. A
 * missing rule yields a not-found error and a triggered rule is refused; otherwise the rule is
 * removed, committed and returned.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.ContractRollRules.Specifications;

namespace StrategyCenter.Core.UseCases.ContractRollRules.Delete;

/// <summary>
/// 处理删除合约滚动规则命令的处理程序。
/// 该处理程序负责根据请求删除指定的合约滚动规则实体。
/// </summary>
internal sealed class DeleteContractRollRuleCommandHandler(
    IUnitOfWork _unitOfWork)
    : ICommandHandler<DeleteContractRollRuleCommand, Result<ContractRollRuleEntity>> {

    [AllowAnonymous]
    public async Task<Result<ContractRollRuleEntity>> Handle(DeleteContractRollRuleCommand command, CancellationToken cancellationToken) {
        var symbolRootOrError = SymbolRoot.From(command.SymbolRoot);
        
        if (symbolRootOrError.HasError) {
            return symbolRootOrError.Errors.First().ToResult<ContractRollRuleEntity>();
        }

        var symbolRoot = symbolRootOrError.Value;

        var previousContractMonthOrError = ContractMonth.From(command.PreviousContractMonth);
       
        if (previousContractMonthOrError.HasError) {
            return previousContractMonthOrError.Errors.First().ToResult<ContractRollRuleEntity>();
        }

        var previousContractMonth = previousContractMonthOrError.Value;

        var specification = new GetContractRollRuleSpecification(
            SymbolRoot: symbolRoot,
            PreviousContractMonth: previousContractMonth);

        // FirstOrDefaultAsync returns a maybe wrapper, so absence is tested with IsNull rather
        // than by comparing the entity to null.
        var ruleMaybe = await _unitOfWork.ContractRollRuleRepository.FirstOrDefaultAsync(specification, cancellationToken);
        if (ruleMaybe.IsNull) {
            return DomainErrors.ContractRule.NotFoundRollRule(symbolRoot, previousContractMonth).ToResult<ContractRollRuleEntity>();
        }

        // A triggered rule cannot be deleted; the handler returns before Remove, so nothing is
        // staged or committed.
        if (ruleMaybe.Value.Triggered) {
            return DomainErrors.ContractRule.UnableDeleteRollRule(symbolRoot, previousContractMonth).ToResult<ContractRollRuleEntity>();
        }

        _unitOfWork.ContractRollRuleRepository.Remove(ruleMaybe.Value);
        await _unitOfWork.CommitAsync(cancellationToken);
        // The removed entity is returned so the caller still sees what was deleted after the
        // commit.
        return ruleMaybe.Value.ToResult();
    }
}
