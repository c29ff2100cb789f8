using StrategyCenter.Core.Domain.Common;

namespace StrategyCenter.Core.Domain.Entities.ContractRollRules.Specifications;

/// <summary>
/// Roll rules that are due (scheduled at or before now) and not yet triggered, oldest first.
/// Tracked, because the job marks them triggered.
/// </summary>
public sealed class ListScheduledContractRollRuleSpecification : Specification<ContractRollRuleEntity>
{
    public ListScheduledContractRollRuleSpecification()
    {
        var now = DateTimeWrapper.Now;
        Query.Where(r => r.Triggered == false && r.ScheduleDatetime <= now)
            .OrderBy(r => r.ScheduleDatetime);
    }
}
