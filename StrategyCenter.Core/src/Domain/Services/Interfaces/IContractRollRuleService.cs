/*
 * Declares one asynchronous operation that processes a contract roll rule and reports its outcome
 * as a Result.
 */
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain.Services.Interfaces;

public interface IContractRollRuleService
{
	Task<Result> ProcessContractRollRuleAsync(ContractRollRuleEntity rule);
}
