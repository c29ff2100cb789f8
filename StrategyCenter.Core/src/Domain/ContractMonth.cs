/*
 * Validates and wraps a contract-month string: six digits, optionally followed by W and one of 1,
 * 2, 4 or 5.
 */
using System.Text.RegularExpressions;
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain;

public sealed class ContractMonth : SingleValueObject<string>
{
    public const int MaxLength = 10;
    /// <summary>
    /// "202406" and "202406W2" match, while "202406W3" and "20246" fail; a match running past 100
    /// ms throws instead of returning.
    /// </summary>
    private static readonly Regex ValidContractMonthRgx = new(@"^\d{6}(W[1245])?$", RegexOptions.None, TimeSpan.FromMilliseconds(100));

    private ContractMonth(string value) : base(value) { }
    public static ErrorOr<ContractMonth> From(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return DomainErrors.Common.ContractMonthCantBeEmpty();
        if (value.Length > MaxLength || !ValidContractMonthRgx.IsMatch(value))
            return Error.Invalid("合約月份格式不符合規定");

        return new ContractMonth(value);
    }
}
