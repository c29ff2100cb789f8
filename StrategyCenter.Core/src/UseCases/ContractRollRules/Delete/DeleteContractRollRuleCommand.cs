using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases.ContractRollRules.Delete;

/// <summary>
/// 删除合约滚动规则命令
/// </summary>
/// <param name="SymbolRoot">品种根(如AO)。</param>
/// <param name="PreviousContractMonth">前合约月份 (如: 202503)。</param>
public sealed record DeleteContractRollRuleCommand(
    string SymbolRoot,
    string PreviousContractMonth) : ICommand<Result<ContractRollRuleEntity>>;
