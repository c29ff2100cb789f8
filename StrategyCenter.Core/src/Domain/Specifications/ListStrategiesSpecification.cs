using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;

namespace StrategyCenter.Core.Domain.Specifications;

public sealed class ListStrategiesSpecification : Specification<StrategyEntity>
{
    /// <summary>
    /// Specification to filter strategies by various criteria.
    /// </summary>
    /// <param name="account">User account to filter by.</param>
    /// <param name="strategyName">Partial strategy name or display name to filter by.</param>
    /// <param name="tagName">Comma-separated tag names to filter by (supports multiple values).</param>
    /// <param name="symbolRoot">Trading symbol root to filter by (supports multiple values).</param>
    /// <param name="strategyIds">Specific strategy IDs to filter by (supports multiple values).</param>
    /// <param name="accessibleStrategyIds">Collection of strategy IDs that the user has subscription access to.</param>
    public ListStrategiesSpecification(UserAccount account, string strategyName, string tagName, string symbolRoot, string strategyIds, IEnumerable<StrategyId> accessibleStrategyIds)
    {
        // Ownership and subscription are alternatives; every later filter narrows this set
        // further. An empty accessibleStrategyIds leaves only owned strategies.
        Query
            // Users can see strategies they own OR have subscription access to
            .Where(s => s.UserAccount == account || accessibleStrategyIds.Contains(s.Id));

        if (!string.IsNullOrWhiteSpace(strategyName))
        {
            Query.Where(s => s.Name.Contains(strategyName) || s.DisplayName.Contains(strategyName));
        }

        // Each comma-separated part goes through TagName.From, so an empty part such as "a,,b"
        // fails there; having any one listed tag is enough to match.
        if (!string.IsNullOrWhiteSpace(tagName))
        {
            var tagNames = tagName.Split(',').Select(t => TagName.From(t).Value);
            Query.Where(s => s.StrategyTags.Any(tag => tagNames.Contains(tag.TagName)));
        }

        // Comma-separated like tags; a strategy matches when its root equals any listed root.
        if (!string.IsNullOrWhiteSpace(symbolRoot))
        {
            var symbolRoots = symbolRoot.Split(',').Select(s => SymbolRoot.From(s).Value);
            Query.Where(s => symbolRoots.Contains(s.SymbolRoot));
        }

        // Narrows within the visible set: an id the user neither owns nor subscribes to is still
        // excluded.
        if (!string.IsNullOrWhiteSpace(strategyIds))
        {
            var ids = StrategyId.ParseFromString(strategyIds);
            Query.Where(s => ids.Contains(s.Id));
        }

        Query.Include(s => s.StrategyTags);
        Query.AsNoTracking();
    }
}
