/*
 * Creates a contract roll rule from raw command input. The symbol root and both contract months
 * are parsed into value objects, and the two months must differ. No rule may already exist for the
 * same symbol root and previous month. The entity is then built, optional prices are applied, and
 * it is staged and committed through the unit of work before being returned.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.ContractRollRules.Specifications;

namespace StrategyCenter.Core.UseCases.ContractRollRules.Create;

/// <summary>
/// 处理创建合约滚动规则的命令处理程序。
/// </summary>
internal sealed class CreateContractRollRuleCommandHandler(
    IUnitOfWork _unitOfWork)
    : ICommandHandler<CreateContractRollRuleCommand, Result<ContractRollRuleEntity>> {

    [AllowAnonymous]
    public async Task<Result<ContractRollRuleEntity>> Handle(CreateContractRollRuleCommand command, CancellationToken cancellationToken) {
        // 1. 验证品种根和合约月份
        var symbolRootOrError = SymbolRoot.From(command.SymbolRoot);
        
        // Validation stops at the first failing input and returns only the first error of that
        // parse, so later fields are not checked.
        if (symbolRootOrError.HasError) {
            return symbolRootOrError.Errors.First().ToResult<ContractRollRuleEntity>();
        }

        var symbolRoot = symbolRootOrError.Value;

        var previousContractMonthOrError = ContractMonth.From(command.PreviousContractMonth);
       
        if (previousContractMonthOrError.HasError) {
            return previousContractMonthOrError.Errors.First().ToResult<ContractRollRuleEntity>();
        }

        var previousContractMonth = previousContractMonthOrError.Value;

        var nextContractMonthOrError = ContractMonth.From(command.NextContractMonth);
        if (nextContractMonthOrError.HasError) {
            return nextContractMonthOrError.Errors.First().ToResult<ContractRollRuleEntity>();
        }
        
        var nextContractMonth = nextContractMonthOrError.Value;

        // 2. 检查前后合约月份是否相同
        if (previousContractMonth == nextContractMonth) {
           // Checked only after all three parses succeed; for example, 202503 for both months
           // returns this error before any repository query.
           return DomainErrors.ContractRule.SameContractMonth().ToResult<ContractRollRuleEntity>();
        }

        // 3. 检查是否已存在相同的滚动规则
        var specification = new GetContractRollRuleSpecification(
            SymbolRoot: symbolRoot,
            PreviousContractMonth: previousContractMonth);

        // 4. 检查规则是否已存在
        if (await _unitOfWork.ContractRollRuleRepository.AnyAsync(specification, cancellationToken)) {
            // Uniqueness is keyed by symbol root and previous month only, so a second rule for
            // previous month 202503 is rejected even if its next month differs.
            return DomainErrors.ContractRule.RollRuleAlreadyExists(symbolRoot, previousContractMonth).ToResult<ContractRollRuleEntity>();
        }

        // 5. 如果不存在，创建新的滚动规则
        var entity = ContractRollRuleEntity.Create(
            symbolRoot: symbolRoot,
            previousContractMonth: previousContractMonth,
            nextContractMonth: nextContractMonth,
            scheduleDatetime: command.ScheduleDatetime);

        // 股指期货不支持设置价格,强制设置为 0
        if (symbolRoot == SymbolRoot.StockFutures) {
            // The with-expression builds a new record and rebinds the local parameter, leaving the
            // caller's command unchanged; because 0 is not null, both price setters below run for
            // this symbol root even when no prices were sent.
            command = command with {
                PreviousContractPrice = 0,
                NextContractPrice = 0
            };
        }

        // 6. 如果有前一个合约的价格，则设置
        if (command.PreviousContractPrice != null) {
            entity.SetPreviousContractPrice(command.PreviousContractPrice.Value);
        }

        // 7. 如果有下一个合约的价格，则设置
        if (command.NextContractPrice != null) {
            entity.SetNextContractPrice(command.NextContractPrice.Value);
        }

        // 8. 添加新的滚动规则并提交更改
        _unitOfWork.ContractRollRuleRepository.Add(entity);
        // Add only stages the entity; nothing is persisted until CommitAsync finishes.
        await _unitOfWork.CommitAsync(cancellationToken);

        return entity.ToResult();
    }
}
