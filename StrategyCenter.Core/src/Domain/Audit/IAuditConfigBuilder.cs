/*
 * Fluent builder contract for audit settings: every method returns the builder so calls chain,
 * covering unmodified properties, an entity filter and a property filter.
 */
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace StrategyCenter.Core.Domain.Audit;

public interface IAuditConfigBuilder
{
	IAuditConfigBuilder WithUnmodifiedProperty(bool saveUnModifiedProperty = true);
	IAuditConfigBuilder WithEntityFilter(Func<EntityEntry, bool> entityFilter);
	IAuditConfigBuilder WithPropertyFilter(Func<EntityEntry, PropertyEntry, bool> propertyFilter);
}
