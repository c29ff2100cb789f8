/*
 * Builds a no-tracking query for the strategies an account owns or may access, narrowed by
 * optional filters on name, tags, symbol roots and ids, with each blank filter skipped; results
 * carry their tags and newest position change log.
 */
using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;

namespace StrategyCenter.Core.Domain.Specifications;

/// <summary>
/// 列出策略及其最新部位的規格(聯集不重複)
/// </summary>
public sealed class ListStrategiesWithPositionSpecification : Specification<StrategyEntity>
{
    /// <summary>
    /// 列出策略及其最新部位的規格(聯集不重複)
    /// </summary>
    /// <param name="account"></param>
    /// <param name="strategyName"></param>
    /// <param name="tagName"></param>
    /// <param name="symbolRoot"></param>
    /// <param name="strategyIds"></param>
    /// <param name="accessibleStrategyIds"></param>
    public ListStrategiesWithPositionSpecification(
        UserAccount account,
        string strategyName,
        string tagName,
        string symbolRoot,
        string strategyIds,
        IEnumerable<StrategyId> accessibleStrategyIds)
    {
        // A strategy passes if the account owns it or if its id is in the accessible list.
        Query.Where(s => s.UserAccount == account || accessibleStrategyIds.Contains(s.Id));

        if (!string.IsNullOrWhiteSpace(strategyName))
        {
            // Substring match on either the name or the display name.
            Query.Where(s => s.Name.Contains(strategyName) || s.DisplayName.Contains(strategyName));
        }

        if (!string.IsNullOrWhiteSpace(tagName))
        {
            // The comma-separated list is split and each piece goes through TagName.From; a
            // strategy passes if any of its tags matches any listed name, so "a,b" matches a
            // strategy tagged a or b.
            var tagNames = tagName.Split(',').Select(t => TagName.From(t).Value);
            Query.Where(s => s.StrategyTags.Any(tag => tagNames.Contains(tag.TagName)));
        }

        if (!string.IsNullOrWhiteSpace(symbolRoot))
        {
            // Comma-split the same way as tags and matched against the strategy's symbol root.
            var symbolRoots = symbolRoot.Split(',').Select(s => SymbolRoot.From(s).Value);
            Query.Where(s => symbolRoots.Contains(s.SymbolRoot));
        }

        if (!string.IsNullOrWhiteSpace(strategyIds))
        {
            var ids = StrategyId.ParseFromString(strategyIds);
            Query.Where(s => ids.Contains(s.Id));
        }

        // Only the newest position change log by Datetime is included for each strategy.
        Query.Include(s => s.StrategyTags)
            .Include(s => s.PositionChangeLogs
                        .OrderByDescending(p => p.Datetime)
                        .Take(1))
        .AsNoTracking();
    }
}
