/*
 * Builds a no-tracking, time-ordered list of one strategy's transactions, narrowed to a set of
 * symbols when one is given, with options to add simulated transactions and archived groups within
 * an id range.
 */
using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;

using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain.Entities.Transactions.Specifications;

/// <summary>
/// 列出特定商品的交易資訊
/// </summary>
public sealed class ListTransactionsWithSymbolsSpecification : Specification<TransactionEntity>
{
    /// <summary>
    /// 列出特定商品的交易資訊
    /// </summary>
    /// <param name="strategyId"></param>
    /// <param name="symbols"></param>
    /// <param name="minArchivedGroupId"></param>
    /// <param name="maxArchivedGroupId"></param>
    /// <param name="includeSimulated"></param>
    /// <param name="includeArchived"></param>
    public ListTransactionsWithSymbolsSpecification(
        StrategyId strategyId,
        IEnumerable<Symbol> symbols,
        int minArchivedGroupId = -1,
        int maxArchivedGroupId = -1,
        bool includeSimulated = false,
        bool includeArchived = false)
    {
        Query.Where(t => t.StrategyId == strategyId);

        // An empty symbol set applies no symbol filter, so transactions for every symbol of the
        // strategy are returned.
        if (symbols.Any())
        {
            Query.Where(t => symbols.Contains(t.Symbol));
        }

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
            // Unarchived -1 rows always pass; archived rows pass only if their group lies in the
            // inclusive min to max range, so the -1 defaults admit no archived group.
            Query.Where(t => (t.ArchivedGroupId >= minArchivedGroupId && t.ArchivedGroupId <= maxArchivedGroupId)
                          || t.ArchivedGroupId == -1);
        }

        // Ordering by Datetime, then Id, gives a stable order for transactions with equal times.
        Query.OrderBy(t => t.Datetime)
            .ThenBy(t => t.Id)
            .AsNoTracking();
    }
}
