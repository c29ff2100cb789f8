/*
 * Wraps an IP address string, with two predefined instances.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

//ValueObject
public sealed class IpAddress : SingleValueObject<string>
{
    public const int MaxLength = 20;
    public static readonly IpAddress Unknown = new("0.0.0.0");
    public static readonly IpAddress Localhost = new("127.0.0.1");
    private IpAddress(string value) : base(value) { }

    /// <summary>
    /// Accepts any string, with no format or MaxLength check.
    /// </summary>
    public static IpAddress From(string value) => new(value);
}
