/*
 * Tests Core's value types and helpers directly: symbol parsing and roots, combination-option legs
 * and pricing, paging defaults, contract months, option settlement, date-window defaults and time
 * zones. Symbols are built through S. Each assertion feeds chosen input into one rule and compares
 * the exact output, so a changed default, letter table or rounding shows up as a single failing
 * value. The date test reads today's UTC date when it runs, so its expected values move with the
 * clock.
 */
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.Instruments;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Tests;

/// <summary>The value rules of Core that orders, settlements and lists rest on.</summary>
public sealed class CoreRulesTests
{
    /// <summary>
    /// S reads Value without checking for an error, so it suits only symbols the test expects to
    /// parse; the blank-symbol check calls Symbol.From itself to read HasError.
    /// </summary>
    private static Symbol S(string value) => Symbol.From(value).Value;

    /// <summary>
    /// Worked examples of the inputs: in "TXO17000/17100A4" the strikes 17000 and 17100 share the
    /// month-and-year part A4, giving TXO17000A4 and TXO17100A4; in "TX117000A4:M4" one strike
    /// pairs with two month letters, A and M.
    /// </summary>
    [Theory]
    // kind, legs, and the second leg's side when buying: against the first for spreads and conversions.
    [InlineData("TXO17000/17100A4", "PriceSpread", "TXO17000A4", "TXO17100A4", "S")]
    [InlineData("TX117000A4:M4", "Straddle", "TX117000A4", "TX117000M4", "B")]
    [InlineData("TXO17000A4:17100M4", "Strangle", "TXO17000A4", "TXO17100M4", "B")]
    [InlineData("TXO17000A4-M4", "ConversionReversals", "TXO17000A4", "TXO17000M4", "S")]
    public void Combination_options_split_into_two_legs_and_price_from_them(string symbol, string type, string leg1, string leg2, string bs2WhenBuying)
    {
        var buy = CombinationOption.From(S(symbol), OrderBs.Buy).Value;
        Assert.Equal((type, leg1, leg2, "B", bs2WhenBuying), (buy.Type.Name, buy.Symbol1.Value, buy.Symbol2.Value, buy.Bs1.Name, buy.Bs2.Name));
        // A sell flips both legs: Bs1 becomes S and Bs2 becomes the opposite of its buying side.
        var sell = CombinationOption.From(S(symbol), OrderBs.Sell).Value;
        Assert.Equal(("S", bs2WhenBuying == "B" ? "S" : "B"), (sell.Bs1.Name, sell.Bs2.Name));

        // Legs traded the same way add up; a leg traded the other way is taken off.
        buy.Price1 = 120;
        buy.Price2 = 45;
        // Worked numbers: 120 + 45 = 165 when both legs are bought (Straddle, Strangle); 120 − 45
        // = 75 when the second leg is sold (PriceSpread, ConversionReversals).
        Assert.Equal(bs2WhenBuying == "B" ? 165 : 75, buy.CalculateCombinationPrice());
    }

    [Fact]
    public void Only_combination_option_symbols_parse_as_combinations()
    {
        // A single option, a futures symbol and a spread with no year digit after its month letter
        // each give an error instead of a combination.
        Assert.True(CombinationOption.From(S("TXO17000A4"), OrderBs.Buy).HasError);
        Assert.True(CombinationOption.From(S("TX-2612"), OrderBs.Buy).HasError);
        Assert.True(CombinationOption.From(S("TXO17000/17100A"), OrderBs.Buy).HasError);
    }

    [Fact]
    public void A_missing_or_non_positive_page_or_size_reads_the_first_page_of_twenty()
    {
        // Null, zero and negative page and size each fall back to page 1 of 20 with nothing
        // skipped; valid input skips (page − 1) × size, so page 3 of 50 skips 100.
        Assert.Equal((1, 20, 0), Page(new PaginationQuery(null, null)));
        Assert.Equal((1, 20, 0), Page(new PaginationQuery(0, 0)));
        Assert.Equal((1, 20, 0), Page(new PaginationQuery(-2, -5)));
        Assert.Equal((3, 50, 100), Page(new PaginationQuery(3, 50)));

        static (int, int, int) Page(PaginationQuery q) => (q.Page, q.PageSize, q.SkipCount);
    }

    [Fact]
    public void Symbols_name_their_root_and_a_continuous_contract_takes_the_current_month()
    {
        // Expected roots in input order: futures by their prefix, a four-digit code as Stock,
        // CDF-2612 as StockFutures, single and combination options as Options, and unrecognised
        // text as Any rather than an error.
        Assert.Equal(["TX", "TX", "Stock", "StockFutures", "Options", "Options", "Any"],
            new[] { "TX-2612", "TX-1", "2330", "CDF-2612", "TXO17000A4", "TXO17000/17100A4", "hello" }.Select(s => S(s).Root.Value));
        Assert.True(S("TX-2612").IsTaiwanProduct);
        Assert.False(S("NQ-2612").IsTaiwanProduct);

        var month = ContractMonth.From("202612").Value;
        // "TX-1" is the continuous form and takes the given month, so 202612 gives TX-2612; a
        // symbol with its own month, 2703, keeps it.
        Assert.Equal("TX-2612", S("TX-1").WithContractMonth(month).Value);
        Assert.Equal("TX-2703", S("TX-2703").WithContractMonth(month).Value);
        Assert.True(Symbol.From(" ").HasError);
    }

    [Fact]
    public void Contract_months_are_six_digits_with_an_optional_weekly_suffix()
    {
        Assert.All(new[] { "202612", "202612W1", "202612W5" }, m => Assert.False(ContractMonth.From(m).HasError));
        // The rejected list holds the weekly suffix W3 even though W1 and W5 pass, along with
        // five-, seven- and four-digit, empty and punctuation-ended inputs.
        Assert.All(new[] { "", "20261", "2026123", "202612W3", "202612W,", "2612" }, m => Assert.True(ContractMonth.From(m).HasError, m));
    }

    [Fact]
    public void Options_settle_at_their_intrinsic_value_and_match_their_contract_month()
    {
        // The month letter decides the side: L gives a call, M a put; a four-digit strike such as
        // 1700 cannot be read and throws.
        Assert.Equal(("call", "put"), (OptionsHelper.CallorPut(S("TXO17000L4")), OptionsHelper.CallorPut(S("TXO17000M4"))));
        Assert.Throws<ArgumentException>(() => OptionsHelper.CallorPut(S("TXO1700A4")));

        // Intrinsic value at 17500: a 17000 call is worth 17500 − 17000 = 500 and a 17000 put
        // nothing; at 16800 the put is worth 17000 − 16800 = 200. A futures symbol throws.
        Assert.Equal(500m, OptionsHelper.CalculateOptionFinalClosePrice(S("TXO17000A4"), 17500));
        Assert.Equal(0m, OptionsHelper.CalculateOptionFinalClosePrice(S("TXO17000M4"), 17500));
        Assert.Equal(200m, OptionsHelper.CalculateOptionFinalClosePrice(S("TXO17000M4"), 16800));
        Assert.Throws<ArgumentException>(() => OptionsHelper.CalculateOptionFinalClosePrice(S("TX-2612"), 17500));

        // Month letter A–L (calls) or M–X (puts), year digit last; TX1–TX5 are the weekly series W1–W5.
        Assert.Equal(("01", "12"), (OptionsHelper.ConvertContractMonth('M'), OptionsHelper.ConvertContractMonth('L')));
        // C4 is the third call letter (A = 01) with year digit 4, matching 202403; O is the third
        // put letter (M = 01), so the spread matches too. TX2 matches only the weekly 202403W2, D4
        // is a different month, and a futures symbol never matches.
        Assert.True(OptionsHelper.IsSettlementOptionSymbol(S("TXO17000C4"), ContractMonth.From("202403").Value));
        Assert.True(OptionsHelper.IsSettlementOptionSymbol(S("TXO17000/17100O4"), ContractMonth.From("202403").Value));
        Assert.True(OptionsHelper.IsSettlementOptionSymbol(S("TX217000C4"), ContractMonth.From("202403W2").Value));
        Assert.False(OptionsHelper.IsSettlementOptionSymbol(S("TX217000C4"), ContractMonth.From("202403").Value));
        Assert.False(OptionsHelper.IsSettlementOptionSymbol(S("TXO17000D4"), ContractMonth.From("202403").Value));
        Assert.False(OptionsHelper.IsSettlementOptionSymbol(S("TX-2403"), ContractMonth.From("202403").Value));
    }

    [Fact]
    public void Missing_list_bounds_take_the_last_five_days_and_a_bare_end_date_runs_to_15_59_59_utc()
    {
        var today = DateTime.UtcNow.Date;
        // Defaults hang on today's UTC date: a missing or MinValue start gives midnight five days
        // back, and a missing end gives the next midnight, both with Kind Utc.
        Assert.Equal((today.AddDays(-5), DateTimeKind.Utc), Kinded(DateTimeWrapper.HandleDatetimeGte(null)));
        Assert.Equal((today.AddDays(-5), DateTimeKind.Utc), Kinded(DateTimeWrapper.HandleDatetimeGte(DateTime.MinValue)));
        Assert.Equal((today.AddDays(1), DateTimeKind.Utc), Kinded(DateTimeWrapper.HandleDatetimeLte(null)));

        // A time without a kind is read as UTC; a bare end date stretches to the end of that Taipei day.
        Assert.Equal((new DateTime(2026, 1, 5, 8, 0, 0), DateTimeKind.Utc), Kinded(DateTimeWrapper.HandleDatetimeGte(new DateTime(2026, 1, 5, 8, 0, 0))));
        // 15:59:59 UTC is 23:59:59 at UTC+8; an end that already carries a time, here 10:30 UTC,
        // comes back unchanged.
        Assert.Equal((new DateTime(2026, 1, 5, 15, 59, 59), DateTimeKind.Utc), Kinded(DateTimeWrapper.HandleDatetimeLte(new DateTime(2026, 1, 5))));
        Assert.Equal((new DateTime(2026, 1, 5, 10, 30, 0), DateTimeKind.Utc), Kinded(DateTimeWrapper.HandleDatetimeLte(new DateTime(2026, 1, 5, 10, 30, 0, DateTimeKind.Utc))));

        // DateTime equality compares ticks and ignores Kind, so the tuple carries Kind to check it
        // as well.
        static (DateTime, DateTimeKind) Kinded(DateTime value) => (value, value.Kind);
    }

    [Fact]
    public void Time_zones_are_windows_ids_this_machine_knows()
    {
        // The id must resolve on the machine running the tests, with a base offset of +8 hours; a
        // display-style name and blank text give errors.
        Assert.Equal(TimeSpan.FromHours(8), Timezone.From("Taipei Standard Time").Value.Info.BaseUtcOffset);
        Assert.True(Timezone.From("Taipei Time").HasError);
        Assert.True(Timezone.From(" ").HasError);
    }
}
