/*
 * Wraps a decimal commission amount as a value object; From itself applies no range check.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain;

public sealed class Commission : SingleValueObject<decimal>
{
    private Commission(decimal value) : base(value) { }
    public static ErrorOr<Commission> From(decimal value) => new Commission(value).ToErrorOr();
}
