/*
 * Fixed set of four option combination kinds, each a singleton whose name equals its field name
 * and whose value runs from 1 to 4; the private constructor keeps these four fields the only
 * instances.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public sealed class CombinationOptionsType : Enumeration<CombinationOptionsType>
{
    private CombinationOptionsType(string name, int value) : base(name, value)
    {
    }

    /// <summary> 價差 </summary>
    public static readonly CombinationOptionsType PriceSpread = new(nameof(PriceSpread), 1);
    /// <summary> 跨式 </summary>
    public static readonly CombinationOptionsType Straddle = new(nameof(Straddle), 2);
    /// <summary> 勒式 </summary>
    public static readonly CombinationOptionsType Strangle = new(nameof(Strangle), 3);
    /// <summary> 價格逆轉 </summary>
    public static readonly CombinationOptionsType ConversionReversals = new(nameof(ConversionReversals), 4);
}
