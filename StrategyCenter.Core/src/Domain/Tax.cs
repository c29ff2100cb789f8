/*
 * Wraps a decimal tax amount; From performs no range check itself.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain;

public sealed class Tax : SingleValueObject<decimal>
{
    private Tax(decimal value) : base(value) { }
    public static ErrorOr<Tax> From(decimal value) => new Tax(value).ToErrorOr();
}
