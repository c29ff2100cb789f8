/*
 * The private constructor means the two static fields, valued 1 and 2, are the only modes. Their
 * names come from nameof, so renaming a field also changes its name.
 */
using SeldeVia.SharedKernel;
using System.Diagnostics.CodeAnalysis;

namespace StrategyCenter.Core.Domain.Enumerations;

/// <summary>
/// Webhook mode with two values, Any and All.
/// </summary>
public sealed class WebhookMode : Enumeration<WebhookMode>
{
    [SuppressMessage("Naming", "SA1311", Justification = "Not error")]
    public static readonly WebhookMode Any = new(nameof(Any), 1);

    [SuppressMessage("Naming", "SA1311", Justification = "Not error")]
    public static readonly WebhookMode All = new(nameof(All), 2);

    private WebhookMode(string name, int value) : base(name, value)
    { }
}
