using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases.ContractRollRules.Create;

/// <summary>
/// 创建合约滚动规则命令
/// </summary>
/// <param name="SymbolRoot">品种根(如AO)。</param>
/// <param name="PreviousContractMonth">前合约月份 (如: 202503)。</param>
/// <param name="NextContractMonth">续月合约月份 (如: 202504)。</param>
/// <param name="PreviousContractPrice">前合约价格 (可选)。</param>
/// <param name="NextContractPrice">续月合约价格 (可选)。</param>
/// <param name="ScheduleDatetime">移仓时间。</param>
public sealed record CreateContractRollRuleCommand(
    string SymbolRoot,
    string PreviousContractMonth,
    string NextContractMonth,
    decimal? PreviousContractPrice,
    decimal? NextContractPrice,
    DateTime ScheduleDatetime) : ICommand<Result<ContractRollRuleEntity>>;
