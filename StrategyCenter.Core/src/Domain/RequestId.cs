/*
 * Wraps a Guid identifying a request.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public sealed class RequestId : SingleValueObject<Guid>
{
    private RequestId(Guid value) : base(value) { }

    /// <summary>
    /// New makes a random id, while From wraps an existing Guid.
    /// </summary>
    public static RequestId New() => new(Guid.NewGuid());
    public static RequestId From(Guid value) => new(value);
}
