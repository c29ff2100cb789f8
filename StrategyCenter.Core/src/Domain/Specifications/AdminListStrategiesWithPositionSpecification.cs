/*
 * Builds an admin query over strategies with the same optional filters as
 * AdminListStrategiesSpecification: a null account or a null or whitespace string adds no
 * condition. Matched strategies load their tags and at most one position change log each, so a
 * strategy with no logs gets an empty collection; results come without change tracking.
 */
using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;

namespace StrategyCenter.Core.Domain.Specifications;

public sealed class AdminListStrategiesWithPositionSpecification : Specification<StrategyEntity>
{
    public AdminListStrategiesWithPositionSpecification(UserAccount account, string strategyName, string tagName, string symbolRoot, string strategyIds)
    {
        if (account != null)
            Query.Where(s => s.UserAccount == account);

        if (!string.IsNullOrWhiteSpace(strategyName))
        {
            Query.Where(s => s.Name.Contains(strategyName) || s.DisplayName.Contains(strategyName));
        }

        if (!string.IsNullOrWhiteSpace(tagName))
        {
            // Each comma-separated piece passes through TagName.From, so "a,b" matches strategies
            // that have tag a or tag b.
            var tagNames = tagName.Split(',').Select(t => TagName.From(t).Value);
            Query.Where(s => s.StrategyTags.Any(tag => tagNames.Contains(tag.TagName)));
        }

        if (!string.IsNullOrWhiteSpace(symbolRoot))
        {
            var symbolRoots = symbolRoot.Split(',').Select(s => SymbolRoot.From(s).Value);
            Query.Where(s => symbolRoots.Contains(s.SymbolRoot));
        }

        if (!string.IsNullOrWhiteSpace(strategyIds))
        {
            var ids = StrategyId.ParseFromString(strategyIds);
            Query.Where(s => ids.Contains(s.Id));
        }

        // Include StrategyTags
        Query.Include(s => s.StrategyTags);

        // Include only the latest position change log (most recent by datetime)
        Query.Include(s => s.PositionChangeLogs.OrderByDescending(p => p.Datetime).Take(1));

        Query.AsNoTracking();
    }
}
