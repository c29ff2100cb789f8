/*
 * Builds a no-tracking query that lists one strategy's transactions in time order; unarchived ones
 * are always included, and simulated ones and archived groups within an id range are added only on
 * request.
 */
using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;

namespace StrategyCenter.Core.Domain.Entities.Transactions.Specifications;

/// <summary>
/// 列出交易資訊
/// </summary>
public sealed class ListTransactionsSpecification : Specification<TransactionEntity>
{
    /// <summary>
    /// 列出交易資訊
    /// </summary>
    /// <param name="strategyId"></param>
    /// <param name="minArchivedGroupId"></param>
    /// <param name="maxArchivedGroupId"></param>
    /// <param name="includeSimulated"></param>
    /// <param name="includeArchived"></param>
    public ListTransactionsSpecification(
        StrategyId strategyId,
        int minArchivedGroupId = -1,
        int maxArchivedGroupId = -1,
        bool includeSimulated = false,
        bool includeArchived = false)
    {
        Query.Where(t => t.StrategyId == strategyId);

        // Simulated transactions are dropped unless the caller asks for them.
        if (!includeSimulated)
        {
            Query.Where(t => t.Simulated == false);
        }

        if (!includeArchived)
        {
            Query.Where(t => t.ArchivedGroupId == -1);
        }
        else
        {
            // Archived rows pass only inside the inclusive range, and unarchived -1 rows still
            // pass; with min 3 and max 5, groups 3 to 5 come back, while the defaults -1 and -1
            // give only unarchived rows.
            Query.Where(t => (t.ArchivedGroupId >= minArchivedGroupId && t.ArchivedGroupId <= maxArchivedGroupId)
                          || t.ArchivedGroupId == -1);
        }

        // Id breaks ties between transactions that share a Datetime, so the order is repeatable.
        Query.OrderBy(t => t.Datetime)
            .ThenBy(t => t.Id)
            .AsNoTracking();
    }
}
