using StrategyCenter.Core.Domain.Entities.InternalOrders.Events;

namespace StrategyCenter.Core.Domain.Entities.Transactions.Events;

/// <summary>
/// 交易成交通知事件
/// </summary>
/// <param name="InternalOrderExecutedEvents"></param>
public sealed record TransactionNotificationEvent(IEnumerable<InternalOrderExecutedEvent> InternalOrderExecutedEvents)
    : DomainEvent;
