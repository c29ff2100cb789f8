/*
 * Wraps an integer strategy id, with -1 as the Null value that StrategyEntity.Create gives a new
 * strategy, and parses comma-separated id lists.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public sealed class StrategyId : SingleValueObject<int>
{
    // Null
    public static readonly StrategyId Null = new(-1);

    private StrategyId(int value) : base(value)
    {
    }

    public static StrategyId From(int value)
    {
        return new StrategyId(value);
    }

    public static List<StrategyId> ParseFromString(string input)
    {
        // Null, empty or blank input gives an empty list.
        if (string.IsNullOrWhiteSpace(input))
        {
            return [];
        }

        try
        {
            var parts = input.Split(',');
            var validIds = new List<StrategyId>();

            // Parts that do not parse are skipped silently and duplicates are kept, so " 1, x,2,1"
            // gives ids 1, 2 and 1.
            foreach (var part in parts)
                if (int.TryParse(part.Trim(), out var id))
                {
                    validIds.Add(From(id));
                }

            return validIds;
        }
        catch
        {
            return [];
        }
    }
}
