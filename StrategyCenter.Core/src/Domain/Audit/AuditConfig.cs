/*
 * Keeps one process-wide audit options object behind static members; EnableAudit and DisableAudit
 * flip its flag in place, while Configure replaces the whole object with what the builder
 * produces.
 */
namespace StrategyCenter.Core.Domain.Audit;

public sealed class AuditConfig
{
    private static AuditConfigOptions AuditConfigOptions = new AuditConfigOptions();

    public static AuditConfigOptions Options => AuditConfigOptions;

    public static void EnableAudit() => AuditConfigOptions.AuditEnabled = true;

    public static void DisableAudit() => AuditConfigOptions.AuditEnabled = false;

    public static void Configure(Action<IAuditConfigBuilder>? configAction)
    {
        // A null action leaves the current options, and their flag, untouched.
        if (configAction == null)
        {
            return;
        }
        var builder = new AuditConfigBuilder();
        configAction(builder);
        AuditConfigOptions = builder.Build();
    }
}
