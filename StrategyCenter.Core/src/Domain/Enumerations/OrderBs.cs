/*
 * Defines the two order sides as enumeration instances, buy with value 1 and sell with value 2.
 * PositionSign turns a side into +1 for buy and -1 for anything else, so quantities can be signed.
 */
using SeldeVia.SharedKernel;
using System.Diagnostics.CodeAnalysis;

namespace StrategyCenter.Core.Domain.Enumerations;

public sealed class OrderBs : Enumeration<OrderBs>
{
    [SuppressMessage("Naming", "SA1311", Justification = "Not error")]
    public static readonly OrderBs Buy = new("B", 1);

    [SuppressMessage("Naming", "SA1311", Justification = "Not error")]
    public static readonly OrderBs Sell = new("S", 2);

    public int PositionSign => this == Buy ? 1 : -1;

    private OrderBs(string name, int value) : base(name, value)
    { }
}
