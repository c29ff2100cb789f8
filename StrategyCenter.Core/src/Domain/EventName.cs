/*
 * Names the kinds of events the system records, each a singleton with a value from 1 to 12 and a
 * name equal to its field. Unknown takes value 1; the rest cover contract settlement and roll,
 * portfolio and performance calculations, SignalR connection changes, position changes and their
 * archiving, and clearing strategy orders. The private constructor makes these twelve fields the
 * only instances.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain;

public sealed class EventName : Enumeration<EventName>
{
    private EventName(string name, int value) : base(name, value)
    {
    }

    public static readonly EventName Unknown = new(nameof(Unknown), 1);
    public static readonly EventName ContractSettlement = new(nameof(ContractSettlement), 2);
    public static readonly EventName ContractRoll = new(nameof(ContractRoll), 3);
    public static readonly EventName CalculatePortfolio = new(nameof(CalculatePortfolio), 4);
    public static readonly EventName SignalrConnect = new(nameof(SignalrConnect), 5);
    public static readonly EventName SignalrDisconnect = new(nameof(SignalrDisconnect), 6);
    public static readonly EventName SignalrReconnect = new(nameof(SignalrReconnect), 7);
    public static readonly EventName ChangePosition = new(nameof(ChangePosition), 8);
    public static readonly EventName ArchivedPositionChangeLog = new(nameof(ArchivedPositionChangeLog), 9);
    public static readonly EventName CalculatePerformanceOverviews = new(nameof(CalculatePerformanceOverviews), 10);
    public static readonly EventName ClearStrategyOrders = new(nameof(ClearStrategyOrders), 11);
    public static readonly EventName PerformanceEvaluation = new(nameof(PerformanceEvaluation), 12);
}
