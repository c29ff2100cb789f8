using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace StrategyCenter.Core.Domain.Audit;

/// <summary>
/// Whether saves are audited, and which entries and properties are: an entry or property is kept
/// only when every filter accepts it.
/// </summary>
public sealed class AuditConfigOptions
{
    public bool AuditEnabled { get; set; }

    public bool SaveUnModifiedProperty { get; set; }

    public IEnumerable<Func<EntityEntry, bool>> EntityFilters { get; set; } = [];

    public IEnumerable<Func<EntityEntry, PropertyEntry, bool>> PropertyFilters { get; set; } = [];
}
