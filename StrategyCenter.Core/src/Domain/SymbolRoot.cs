/*
 * Wraps a non-blank symbol root and combines it with a ContractMonth to build a Symbol.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain;

//Symbol Value Object
public sealed class SymbolRoot : SingleValueObject<string>
{
    /// <summary>
    /// These four instances take their text from the matching ProductType names.
    /// </summary>
    public static readonly SymbolRoot Any = new(ProductType.Any.Name);
    public static readonly SymbolRoot StockFutures = new(ProductType.StockFutures.Name);
    public static readonly SymbolRoot Stock = new(ProductType.Stock.Name);
    public static readonly SymbolRoot Options = new(ProductType.Options.Name);

    public const int MaxLength = 30;

    private SymbolRoot(string value) : base(value) { }

    public static ErrorOr<SymbolRoot> From(string value)
    {
        // Rejects null, empty or whitespace input; MaxLength is not enforced here.
        if (string.IsNullOrWhiteSpace(value))
            return DomainErrors.Common.SymbolRootCantBeEmpty();
        return new SymbolRoot(value);
    }

    public ErrorOr<Symbol> WithContractMonth(ContractMonth contractMonth)
    {
        // Slices characters 2–5 of the month, which ContractMonth guarantees are digits, and drops
        // any W suffix. For example, "TX" with "202406W2" yields "TX-2406", the same as plain
        // "202406", and Symbol.From may still return an error.
        return Symbol.From($"{Value}-{contractMonth.Value[2..6]}");
    }
}
