/*
 * Declares processing of a position change for a strategy and symbol at a price, with nullable
 * target position and quantity. It also declares listing of the latest change logs, either for one
 * symbol or for all.
 */
using StrategyCenter.Core.Domain.Entities;

namespace StrategyCenter.Core.Domain.Services.Interfaces;

public interface IPositionChangeLogService
{
	Task<Shared.PositionChangeResult> ProcessPositionChange(StrategyId strategyId, Shared.Symbol symbol, decimal price, int? targetPosition, int? qty, OrderType orderType, CancellationToken cancellationToken = default);
	Task<List<PositionChangeLogEntity>> ListLastLogsByStrategyAndSymbolAsync(Shared.Symbol symbol);
    Task<List<PositionChangeLogEntity>> ListLastLogsByStrategyAndSymbolAsync();
}
