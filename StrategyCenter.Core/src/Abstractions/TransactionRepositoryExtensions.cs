using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Abstractions;

public static class TransactionRepositoryExtensions
{
    /// <summary>
    /// Archives one closed round trip: the listed transactions of the strategy and symbol get the
    /// group id. A group whose position is not back to 0 is still open and stays unarchived, so its
    /// transactions keep counting in the open interest. Returns the number of rows archived.
    /// </summary>
    public static Task<int> ArchiveAsync(this IRepository<TransactionEntity> repository, StrategyId strategyId, Symbol symbol,
        int position, int groupId, List<TransactionId> transactionIds, CancellationToken cancellationToken = default)
    {
        if (position != 0 || transactionIds.Count == 0)
            return Task.FromResult(0);

        return repository.BulkUpdateAsync(
            t => t.StrategyId == strategyId && t.Symbol == symbol && transactionIds.Contains(t.Id),
            s => s.SetProperty(t => t.ArchivedGroupId, groupId));
    }
}
