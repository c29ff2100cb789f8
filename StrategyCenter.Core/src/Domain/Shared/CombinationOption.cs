using System.Text.RegularExpressions;
using StrategyCenter.Core.Domain.Enumerations;

namespace StrategyCenter.Core.Domain.Shared;

/// <summary>
/// A combination-option symbol split into its two option legs, e.g. the price spread
/// "TXO17000/17100A4" is "TXO17000A4" and "TXO17100A4". Buying a spread or a conversion/reversal buys
/// the first leg and sells the second; a straddle or strangle trades both legs the same way.
/// </summary>
public sealed class CombinationOption
{
    // The patterns of ProductType: root with strike, then what follows for each kind.
    private static readonly Regex _priceSpreadRgx = new(@"^(TX[O1-5])(\d{5})/(\d{5})([A-Z]\d)$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(100));
    private static readonly Regex _straddleRgx = new(@"^(TX[O1-5])(\d{5})([A-Z]\d):([A-Z]\d)$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(100));
    private static readonly Regex _strangleRgx = new(@"^(TX[O1-5])(\d{5})([A-Z]\d):(\d{5})([A-Z]\d)$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(100));
    private static readonly Regex _conversionReversalsRgx = new(@"^(TX[O1-5])(\d{5})([A-Z]\d)-([A-Z]\d)$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(100));

    private CombinationOption(CombinationOptionsType type, string symbol1, string symbol2, OrderBs bs1, OrderBs bs2)
    {
        Type = type;
        Symbol1 = Symbol.From(symbol1).Value;
        Symbol2 = Symbol.From(symbol2).Value;
        Bs1 = bs1;
        Bs2 = bs2;
    }

    public CombinationOptionsType Type { get; }
    public Symbol Symbol1 { get; }
    public Symbol Symbol2 { get; }
    public OrderBs Bs1 { get; }
    public OrderBs Bs2 { get; }
    public decimal Price1 { get; set; }
    public decimal Price2 { get; set; }

    public static ErrorOr<CombinationOption> From(Symbol symbol, OrderBs bs)
    {
        var opposite = bs == OrderBs.Buy ? OrderBs.Sell : OrderBs.Buy;
        Match m;
        if ((m = _priceSpreadRgx.Match(symbol.Value)).Success)
            return new CombinationOption(CombinationOptionsType.PriceSpread, $"{m.Groups[1]}{m.Groups[2]}{m.Groups[4]}", $"{m.Groups[1]}{m.Groups[3]}{m.Groups[4]}", bs, opposite);
        if ((m = _straddleRgx.Match(symbol.Value)).Success)
            return new CombinationOption(CombinationOptionsType.Straddle, $"{m.Groups[1]}{m.Groups[2]}{m.Groups[3]}", $"{m.Groups[1]}{m.Groups[2]}{m.Groups[4]}", bs, bs);
        if ((m = _strangleRgx.Match(symbol.Value)).Success)
            return new CombinationOption(CombinationOptionsType.Strangle, $"{m.Groups[1]}{m.Groups[2]}{m.Groups[3]}", $"{m.Groups[1]}{m.Groups[4]}{m.Groups[5]}", bs, bs);
        if ((m = _conversionReversalsRgx.Match(symbol.Value)).Success)
            return new CombinationOption(CombinationOptionsType.ConversionReversals, $"{m.Groups[1]}{m.Groups[2]}{m.Groups[3]}", $"{m.Groups[1]}{m.Groups[2]}{m.Groups[4]}", bs, opposite);

        return Error.Invalid($"{symbol.Value} 不是組合式選擇權商品代碼");
    }

    /// <summary>
    /// The combination's price from its legs' prices: legs traded the same way add up, a leg traded
    /// the other way is taken off.
    /// </summary>
    public decimal CalculateCombinationPrice() => Bs1 == Bs2 ? Price1 + Price2 : Price1 - Price2;
}
