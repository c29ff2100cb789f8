/*
 * Builds a no-tracking query over one strategy's archived transactions dated at or after a start
 * time.
 */
using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;

namespace StrategyCenter.Core.Domain.Entities.Transactions.Specifications;

/// <summary>
/// 取得第一筆封庫交易
/// </summary>
public sealed class GetFirstArchivedTransactionSpecification : Specification<TransactionEntity>
{
    /// <summary>
    /// 取得第一筆封庫交易
    /// </summary>
    /// <param name="strategyId"></param>
    /// <param name="datetimeGte"></param>
    public GetFirstArchivedTransactionSpecification(StrategyId strategyId, DateTime datetimeGte)
    {
        // ArchivedGroupId -1 marks a transaction in no archive group, so such rows are excluded;
        // ascending group order puts the lowest group id first.
        Query.Where(t => t.StrategyId == strategyId
                      && t.ArchivedGroupId != -1 && t.Datetime >= datetimeGte)
            .OrderBy(t => t.ArchivedGroupId)
            .AsNoTracking();
    }
}
