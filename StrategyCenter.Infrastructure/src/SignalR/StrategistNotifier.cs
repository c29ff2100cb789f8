using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;

namespace StrategyCenter.Infrastructure.SignalR;

/// <summary>
/// Pushes strategy events to the quote screen through the quote hub connection, one hub method per
/// member. While the connection is down (or realtime prices are off) the pushes are dropped.
/// </summary>
public sealed class StrategistNotifier(ISignalRConnection _signalRConnection) : IStrategistNotifier
{
    public Task PositionChanged(PositionChangeLogEntity positionChangeLogEntity) =>
        _signalRConnection.InvokeAsync(nameof(PositionChanged), positionChangeLogEntity);

    public Task OrderExecuted(TransactionEntity transactionEntity) =>
        _signalRConnection.InvokeAsync(nameof(OrderExecuted), transactionEntity);

    public Task SendMessage(StrategyId strategyId, string message, EventLevel severity) =>
        _signalRConnection.InvokeAsync(nameof(SendMessage), strategyId.Value, new { Message = message, Severity = severity.Name });

    /// <summary>Carries the server time, so the screen can tell how fresh the connection is.</summary>
    public Task Heartbeat() =>
        _signalRConnection.InvokeAsync(nameof(Heartbeat), DateTimeWrapper.Now);
}
