using StrategyCenter.Core.Domain.Common;

namespace StrategyCenter.Core.Domain.Entities.ContractSettlementRules.Specifications;

/// <summary>
/// Settlement rules that are due (scheduled at or before now) and not yet triggered, oldest first.
/// Tracked, because the job marks them triggered.
/// </summary>
public sealed class ListScheduledContractSettlementRuleSpecification : Specification<ContractSettlementRuleEntity>
{
    public ListScheduledContractSettlementRuleSpecification()
    {
        var now = DateTimeWrapper.Now;
        Query.Where(r => r.Triggered == false && r.ScheduleDatetime <= now)
            .OrderBy(r => r.ScheduleDatetime);
    }
}
