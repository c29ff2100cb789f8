/*
 * Builds a no-tracking query over one strategy's archived transactions dated at or before an end
 * time.
 */
using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;

namespace StrategyCenter.Core.Domain.Entities.Transactions.Specifications;

/// <summary>
/// 取得最後一筆封庫交易
/// </summary>
public sealed class GetLastArchivedTransactionSpecification : Specification<TransactionEntity>
{
    /// <summary>
    /// 取得最後一筆封庫交易
    /// </summary>
    /// <param name="strategyId"></param>
    /// <param name="datetimeLte"></param>
    public GetLastArchivedTransactionSpecification(StrategyId strategyId, DateTime datetimeLte)
    {
        // Rows with ArchivedGroupId -1 belong to no archive group and are dropped; descending
        // group order puts the highest group id first.
        Query.Where(t => t.StrategyId == strategyId
                      && t.ArchivedGroupId != -1 && t.Datetime <= datetimeLte)
            .OrderByDescending(t => t.ArchivedGroupId)
            .AsNoTracking();
    }
}
