using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace StrategyCenter.Core.Domain.Common;

public static class Extension
{
    /// <summary>
    /// Whether the type has a public instance property of that name, in any letter case.
    /// </summary>
    public static bool HasProperty(Type type, string propertyName) =>
        type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) != null;

    /// <summary>
    /// Stores an enumeration by its name, in a column as long as the longest name, and reads it back
    /// by name; a stored name that matches no member throws when the row is loaded.
    /// </summary>
    public static PropertyBuilder<TEnum> HasEnumerationNameConversion<TEnum>(this PropertyBuilder<TEnum> builder, bool ignoreCase = true)
        where TEnum : Enumeration<TEnum>
    {
        return builder
            .HasConversion(value => value.Name, name => Enumeration<TEnum>.FromName(name, ignoreCase).Value)
            .HasMaxLength(Enumeration<TEnum>.GetAll().Max(member => member.Name.Length));
    }
}
