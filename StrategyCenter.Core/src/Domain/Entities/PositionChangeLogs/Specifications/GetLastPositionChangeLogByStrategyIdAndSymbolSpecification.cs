using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain.Entities.PositionChangeLogs.Specifications;

/// <summary>
/// The newest unarchived position change log of a strategy and symbol: it holds the current position.
/// </summary>
public sealed class GetLastPositionChangeLogByStrategyIdAndSymbolSpecification : Specification<PositionChangeLogEntity>
{
    public GetLastPositionChangeLogByStrategyIdAndSymbolSpecification(StrategyId strategyId, Symbol symbol)
    {
        Query.Where(p => p.StrategyId == strategyId && p.Symbol == symbol && p.Archived == false)
            .OrderByDescending(p => p.Datetime);
    }
}
