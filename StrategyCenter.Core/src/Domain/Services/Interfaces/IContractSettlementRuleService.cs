/*
 * Declares one asynchronous operation that processes a contract settlement rule and reports its
 * outcome as a Result.
 */
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain.Services.Interfaces;

public interface IContractSettlementRuleService
{
	Task<Result> ProcessContractSettlementRuleAsync(ContractSettlementRuleEntity rule);
}
