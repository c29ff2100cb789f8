/*
 * Lists the bar time units a strategy can use, from seconds through days, with values 1 to 4 in
 * ascending unit size.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public sealed class BarType : Enumeration<BarType>
{
    private BarType(string name, int value) : base(name, value)
    {
    }

    public static readonly BarType Seconds = new(nameof(Seconds), 1);
    public static readonly BarType Minutes = new(nameof(Minutes), 2);
    public static readonly BarType Hours = new(nameof(Hours), 3);
    public static readonly BarType Days = new(nameof(Days), 4);
}
