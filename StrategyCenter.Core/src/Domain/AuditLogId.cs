/*
 * Wraps a Guid as the audit log key. From rebuilds a key from a stored value, and New makes a
 * fresh random one.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public sealed class AuditLogId : SingleValueObject<Guid>
{
    private AuditLogId(Guid value) : base(value)
    {
    }

    public static AuditLogId From(Guid value)
    {
        return new AuditLogId(value);
    }

    public static AuditLogId New()
    {
        return new AuditLogId(Guid.NewGuid());
    }
}
