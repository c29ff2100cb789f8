/*
 * Reads option symbols by fixed character positions: index 8 selects call or put, indices 3 to 7
 * hold the strike, and the third and last two characters form a contract code.
 * IsSettlementOptionSymbol builds that code through ExtractOptionContract and ConvertContractMonth
 * and checks it against the end of a contract month.
 */
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain.Common;

public static class OptionsHelper
{
    public static bool IsSettlementOptionSymbol(Symbol symbol, ContractMonth contractMonth)
    {
        // Check if symbol type is an options type
        var productType = ProductType.FromSymbol(symbol);
        if (productType == ProductType.Options || productType == ProductType.CombinationOptions)
        {
            // Check if the option contract month matches
            string optionContractMonth = ExtractOptionContract(symbol);
            // A suffix test, so a contract month ending in "403" matches the code "403".
            if (contractMonth.Value.EndsWith(optionContractMonth))
            {
                return true;
            }
        }
        return false;
    }
    public static string CallorPut(Symbol symbol)
    {
        if (symbol.Value.Length != 10)
        {
            throw new ArgumentException("Option symbol length must be 10");
        }

        var callOrPutSegment = symbol.Value[8];
        // Any character below 'M' counts as call; 'M' and everything above it count as put.
        return callOrPutSegment - 'A' < ('M' - 'A') ? "call" : "put";
    }

    public static string ConvertContractMonth(char monthCode)
    {
        // Letters A to L and M to X each map onto months 01 to 12 in order, so both halves share
        // one table.
        return monthCode switch
        {
            'A' or 'M' => "01",
            'B' or 'N' => "02",
            'C' or 'O' => "03",
            'D' or 'P' => "04",
            'E' or 'Q' => "05",
            'F' or 'R' => "06",
            'G' or 'S' => "07",
            'H' or 'T' => "08",
            'I' or 'U' => "09",
            'J' or 'V' => "10",
            'K' or 'W' => "11",
            'L' or 'X' => "12",
            _ => throw new ArgumentException("Invalid option contract month")
        };
    }

    public static decimal CalculateOptionFinalClosePrice(Symbol symbol, decimal settlementPrice)
    {
        if (ProductType.FromSymbol(symbol) != ProductType.Options)
        {
            throw new ArgumentException("Invalid option symbol");
        }

        decimal strikePrice = decimal.Parse(symbol.Value.Substring(3, 5));
        var callOrPutSegment = symbol.Value[8];
        // Example: for "ABC12345C4" the strike is 12345 and 'C' makes it a call, so a settlement
        // of 12400 yields 55; as a put it would yield 0.
        return callOrPutSegment - 'A' < ('M' - 'A')
            ? Math.Max(settlementPrice - strikePrice, 0)
            : Math.Max(strikePrice - settlementPrice, 0);
    }

    private static string ExtractOptionContract(Symbol symbol)
    {
        if (symbol.Value.Length < 3)
        {
            throw new ArgumentException("Invalid option symbol");
        }

        // Example: "ABO12345C4" has 'O' third, so no suffix, and yields "4" + "03" = "403"; a
        // third character of '2' would append "W2".
        var weekSuffix = (symbol.Value[2] != 'O') ? $"{'W'}{symbol.Value[2]}" : "";
        var contractMonth = ConvertContractMonth(symbol.Value[^2]);
        return $"{symbol.Value[^1]}{contractMonth}{weekSuffix}";
    }
}
