/*
 * Links one tag name to one strategy; Create passes both through the private constructor, which
 * also builds the entity id from the same strategy id and tag name.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public sealed class StrategyTagEntity : Entity<StrategyTagId>
{
    private StrategyTagEntity(StrategyId strategyId, TagName tagName) : base(StrategyTagId.From(strategyId, tagName))
    {
        StrategyId = strategyId;
        TagName = tagName;
    }

    public StrategyId StrategyId { get; private set; }
    public TagName TagName { get; private set; }
    public StrategyEntity Strategy { get; init; } = null!;

    public static StrategyTagEntity Create(StrategyId strategyId, TagName tagName)
    {
        return new StrategyTagEntity(strategyId, tagName);
    }
}
