/*
 * Enumeration of two time-in-force rules.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public sealed class TimeInForce : Enumeration<TimeInForce>
{
    /// <summary>
    /// Names are the short codes "ROD" and "IOC", numbered 1 and 2.
    /// </summary>
    public static readonly TimeInForce RestOfDay = new("ROD", 1);
    public static readonly TimeInForce ImmediateOrCancel = new("IOC", 2);

    private TimeInForce(string name, int value) : base(name, value) { }
}
