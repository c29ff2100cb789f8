/*
 * Collects the audit settings through chained calls, each of which returns the same builder. Build
 * turns them into options with auditing on, copying the filter lists into arrays so filters added
 * later do not change options already built.
 */
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace StrategyCenter.Core.Domain.Audit;

/// <summary>
/// Collects the settings given to AuditConfig.Configure; the options it builds have auditing on.
/// </summary>
public sealed class AuditConfigBuilder : IAuditConfigBuilder
{
    private readonly List<Func<EntityEntry, bool>> _entityFilters = new();
    private readonly List<Func<EntityEntry, PropertyEntry, bool>> _propertyFilters = new();
    /// <summary>
    /// Stays false unless WithUnmodifiedProperty is called.
    /// </summary>
    private bool _saveUnModifiedProperty;

    public IAuditConfigBuilder WithUnmodifiedProperty(bool saveUnModifiedProperty = true)
    {
        _saveUnModifiedProperty = saveUnModifiedProperty;
        return this;
    }

    public IAuditConfigBuilder WithEntityFilter(Func<EntityEntry, bool> entityFilter)
    {
        // Filters are kept in the order they are added, and adding the same filter twice keeps
        // both copies.
        _entityFilters.Add(entityFilter);
        return this;
    }

    public IAuditConfigBuilder WithPropertyFilter(Func<EntityEntry, PropertyEntry, bool> propertyFilter)
    {
        _propertyFilters.Add(propertyFilter);
        return this;
    }

    /// <summary>
    /// Each call to Build gives a new options object.
    /// </summary>
    public AuditConfigOptions Build() => new()
    {
        AuditEnabled = true,
        SaveUnModifiedProperty = _saveUnModifiedProperty,
        EntityFilters = _entityFilters.ToArray(),
        PropertyFilters = _propertyFilters.ToArray()
    };
}
