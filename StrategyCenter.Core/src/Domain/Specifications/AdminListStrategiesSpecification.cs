/*
 * Builds an admin query over strategies where every filter is optional: a null account or a null
 * or whitespace string adds no condition. Matched strategies come with their tags loaded and are
 * read without change tracking.
 */
using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;

namespace StrategyCenter.Core.Domain.Specifications;

public sealed class AdminListStrategiesSpecification : Specification<StrategyEntity>
{
    public AdminListStrategiesSpecification(UserAccount account, string strategyName, string tagName, string symbolRoot, string strategyIds = null)
    {
        if (account != null)
            Query.Where(s => s.UserAccount == account);

        if (!string.IsNullOrWhiteSpace(strategyName))
        {
            Query.Where(s => s.Name.Contains(strategyName) || s.DisplayName.Contains(strategyName));
        }

        if (!string.IsNullOrWhiteSpace(tagName))
        {
            // For "a,b", "a" and "b" each pass through TagName.From, and a strategy matches if any
            // one of its tags is among them.
            var tagNames = tagName.Split(',').Select(t => TagName.From(t).Value);
            Query.Where(s => s.StrategyTags.Any(tag => tagNames.Contains(tag.TagName)));
        }

        if (!string.IsNullOrWhiteSpace(symbolRoot))
        {
            // Uses the same comma split as tags, compared against the strategy's single
            // SymbolRoot.
            var symbolRoots = symbolRoot.Split(',').Select(s => SymbolRoot.From(s).Value);
            Query.Where(s => symbolRoots.Contains(s.SymbolRoot));
        }

        if (!string.IsNullOrWhiteSpace(strategyIds))
        {
            var ids = StrategyId.ParseFromString(strategyIds);
            Query.Where(s => ids.Contains(s.Id));
        }

        Query.Include(s => s.StrategyTags);
        Query.AsNoTracking();
    }
}
