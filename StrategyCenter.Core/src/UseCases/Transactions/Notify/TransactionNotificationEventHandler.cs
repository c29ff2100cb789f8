using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Entities.Transactions.Events;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Transactions.Notify;

/// <summary>
/// Sends the trading signal of every save that executed internal orders to the configured webhooks.
/// </summary>
internal sealed class TransactionNotificationEventHandler(ISignalNotifier _signalNotifier)
    : IDomainEventHandler<TransactionNotificationEvent>
{
    [AllowAnonymous]
    public Task Handle(TransactionNotificationEvent domainEvent, CancellationToken cancellationToken) =>
        _signalNotifier.SendSignal(domainEvent.InternalOrderExecutedEvents);
}
