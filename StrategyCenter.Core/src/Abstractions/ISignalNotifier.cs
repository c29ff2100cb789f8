/*
 * Sends trading signals built from a batch of executed internal-order events.
 */
using StrategyCenter.Core.Domain.Entities.InternalOrders.Events;

namespace StrategyCenter.Core.Abstractions;

public interface ISignalNotifier
{
    Task SendSignal(IEnumerable<InternalOrderExecutedEvent> orderExecutedEvents);
}
