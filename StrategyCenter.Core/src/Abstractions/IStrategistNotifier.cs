/*
 * Notifies strategists of position changes, executed orders, leveled messages for a strategy, and
 * heartbeats.
 */
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.Abstractions
{
    public interface IStrategistNotifier
    {
        Task PositionChanged(PositionChangeLogEntity positionChangeLogEntity);
        Task OrderExecuted(TransactionEntity transactionEntity);

        Task SendMessage(StrategyId strategyId, string message, EventLevel severity);
        
        Task Heartbeat();
    }
}
