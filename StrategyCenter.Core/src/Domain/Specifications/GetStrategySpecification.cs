/*
 * Fetches one strategy by id with its tags, read without change tracking; a non-null account also
 * requires that account as owner, so another owner's strategy yields no match.
 */
using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;

namespace StrategyCenter.Core.Domain.Specifications;

public sealed class GetStrategySpecification : Specification<StrategyEntity>
{
    public GetStrategySpecification(StrategyId strategyId, UserAccount userAccount)
    {
        Query
            .Where(s => s.Id == strategyId);

        if (userAccount != null)
            Query.Where(s => s.UserAccount == userAccount);

        Query.Include(s => s.StrategyTags);
        Query.AsNoTracking();
    }
}
