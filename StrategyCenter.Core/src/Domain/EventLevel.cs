/*
 * Defines five event severity levels whose values rise from Debug at 0 to Fatal at 4 in the order
 * listed, so a higher value belongs to a more severe level.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain;

public sealed class EventLevel : Enumeration<EventLevel>
{
    private EventLevel(string name, int value) : base(name, value)
    {
    }

    public static readonly EventLevel Debug = new(nameof(Debug), 0);
    public static readonly EventLevel Info = new(nameof(Info), 1);
    public static readonly EventLevel Warning = new(nameof(Warning), 2);
    public static readonly EventLevel Error = new(nameof(Error), 3);
    public static readonly EventLevel Fatal = new(nameof(Fatal), 4);
}
