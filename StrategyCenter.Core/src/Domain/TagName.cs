/*
 * Validates and normalises tag text: it may be at most 128 characters long and is stored in upper
 * case.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain;

public sealed class TagName : ValueObject
{
    public const int MaxLength = 128;


    private TagName(string value)
    {
        Value = value;
    }

    public string Value { get; private init; }

    public static ErrorOr<TagName> From(string value)
    {
        if (value.Length > MaxLength)
        {
            return Error.Invalid($"標籤長度不可大於{MaxLength}").ToErrorOr<TagName>();
        }

        // Length is checked on the raw text before ToUpper, and ToUpper follows the current
        // culture; for example, "swing" is stored as "SWING".
        return new TagName(value.ToUpper()).ToErrorOr();
    }

    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return Value;
    }
}
