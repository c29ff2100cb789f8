/*
 * Enumeration of three position kinds, numbered 1 to 3.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public sealed class PositionType : Enumeration<PositionType>
{
    /// <summary>
    /// Names are the one-letter codes "O", "C" and "A", not the field names.
    /// </summary>
    public static readonly PositionType Open = new("O", 1);
    public static readonly PositionType Close = new("C", 2);
    public static readonly PositionType Auto = new("A", 3);

    private PositionType(string name, int value) : base(name, value) { }
}
