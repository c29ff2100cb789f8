namespace StrategyCenter.Core.Domain.Specifications;

/// <summary>
/// Loads one tag of one strategy, tracked so the caller can remove it.
/// </summary>
public sealed class GetStrategyTagSpecification : Specification<StrategyTagEntity>
{
    public GetStrategyTagSpecification(StrategyTagId strategyTagId)
    {
        var strategyId = strategyTagId.StrategyId;
        var tagName = strategyTagId.TagName;
        Query.Where(t => t.StrategyId == strategyId && t.TagName == tagName);
    }
}
