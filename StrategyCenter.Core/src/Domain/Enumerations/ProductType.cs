/*
 * Maps a symbol's text to a product type by testing it against anchored regular expressions in a
 * fixed order and returning the first match. The pattern fields are shared, compiled once and only
 * read by FromSymbol. Because the constructor is private, the seven static members, valued 1 to 7,
 * are the only instances.
 */
using StrategyCenter.Core.Domain.Shared;
using SeldeVia.SharedKernel;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace StrategyCenter.Core.Domain.Enumerations;

/// <summary>
/// Classifies a symbol string by pattern into a product type.
/// </summary>
public sealed class ProductType : Enumeration<ProductType>
{
    /// <summary>
    /// Each pattern has a 100 ms match timeout; a timeout throws instead of blocking.
    /// </summary>
    private static readonly Regex _stockRgx = new Regex("^\\d{4}$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(100));
    /// <summary>
    /// Futures: one capital letter, up to six more capitals or digits, a hyphen and one to four
    /// digits. Example: "ABF-2" fails the stock futures test, whose suffix must be "1" or four
    /// digits, so it lands here as Futures.
    /// </summary>
    private static readonly Regex _futuresRgx = new Regex("^[A-Z][A-Z0-9]{0,6}-\\d{1,4}$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(100));
    /// <summary>
    /// Single option: "TX", then "O" or a digit 1 to 5, five digits, one capital letter and one
    /// digit, as in "TXO18000C4".
    /// </summary>
    private static readonly Regex _optionRgx = new Regex("^TX(O|[1-5]){1}\\d{5}[A-Z]{1}\\d{1}$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(100));
    private static readonly Regex _stkFutRgx = new Regex("^[A-Z]{2}F-(1|\\d{4})$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(100));

    // Combination Options Patterns
    private static readonly Regex _priceSpreadRgx = new Regex("^TX(O|[1-5]){1}\\d{5}\\/\\d{5}[A-Z]{1}\\d{1}$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(100));
    /// <summary>
    /// Straddle: a full option code followed by a colon and a second letter-digit suffix.
    /// </summary>
    private static readonly Regex _straddleRgx = new Regex("^TX(O|[1-5]){1}\\d{5}[A-Z]{1}\\d{1}:[A-Z]{1}\\d{1}$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(100));
    /// <summary>
    /// Strangle: after the colon comes a second five-digit strike as well as the suffix.
    /// </summary>
    private static readonly Regex _strangleRgx = new Regex("^TX(O|[1-5]){1}\\d{5}[A-Z]{1}\\d{1}:\\d{5}[A-Z]{1}\\d{1}$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(100));
    /// <summary>
    /// Conversion or reversal: a hyphen joins two letter-digit suffixes on one strike.
    /// </summary>
    private static readonly Regex _conversionReversalsRgx = new Regex("^TX(O|[1-5]){1}\\d{5}[A-Z]{1}\\d{1}-[A-Z]{1}\\d{1}$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(100));

    [SuppressMessage("Naming", "SA1311", Justification = "Not error")]
    public static readonly ProductType Futures = new(nameof(Futures), 1);

    [SuppressMessage("Naming", "SA1311", Justification = "Not error")]
    public static readonly ProductType Options = new(nameof(Options), 2);

    [SuppressMessage("Naming", "SA1311", Justification = "Not error")]
    public static readonly ProductType Stock = new(nameof(Stock), 3);

    [SuppressMessage("Naming", "SA1311", Justification = "Not error")]
    public static readonly ProductType StockFutures = new(nameof(StockFutures), 4);

    [SuppressMessage("Naming", "SA1311", Justification = "Not error")]
    public static readonly ProductType CombinationOptions = new(nameof(CombinationOptions), 5);

    [SuppressMessage("Naming", "SA1311", Justification = "Not error")]
    public static readonly ProductType Any = new(nameof(Any), 6);

    [SuppressMessage("Naming", "SA1311", Justification = "Not error")]
    public static readonly ProductType Unknown = new(nameof(Unknown), 7);

    private ProductType(string name, int value) : base(name, value)
    { }

    /// <summary>
    /// Order matters: stock futures are tested before the general futures pattern, which would also
    /// match some of them. Anything with no match is Unknown and never Any.
    /// </summary>
    public static ProductType FromSymbol(Symbol symbol)
    {
        // Example: "ABF-1" gives StockFutures, "2330" gives Stock and "XYZ-12" gives Futures.
        if (_stkFutRgx.IsMatch(symbol.Value))
        {
            return StockFutures;
        }
        else if (_stockRgx.IsMatch(symbol.Value))
        {
            return Stock;
        }
        else if (_futuresRgx.IsMatch(symbol.Value))
        {
            return Futures;
        }
        else if (_optionRgx.IsMatch(symbol.Value))
        {
            return Options;
        }
        else if (
            _priceSpreadRgx.IsMatch(symbol.Value) ||
            _straddleRgx.IsMatch(symbol.Value) ||
            _strangleRgx.IsMatch(symbol.Value) ||
            _conversionReversalsRgx.IsMatch(symbol.Value))
        {
            // Only codes that fail the single option test get here. Every pattern is anchored at
            // both ends, so a code with "/" or ":" never matches an earlier test and is not hidden
            // by it.
            return CombinationOptions;
        }

        return Unknown;
    }
}
