/*
 * Composite key for a strategy tag made of a strategy id and a tag name; GetAtomicValues yields
 * both, strategy id first, as the values that make up this object.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public sealed class StrategyTagId : ValueObject
{
    private StrategyTagId(StrategyId strategyId, TagName tagName)
    {
        StrategyId = strategyId;
        TagName = tagName;
    }

    public StrategyId StrategyId { get; private init; }
    public TagName TagName { get; private set; }

    public static StrategyTagId From(StrategyId strategyId, TagName tagName)
    {
        return new StrategyTagId(strategyId, tagName);
    }

    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return StrategyId;
        yield return TagName;
    }
}
