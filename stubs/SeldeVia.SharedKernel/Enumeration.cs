// Stand-in for the maker's shared kernel library (not served by any registry): only the members the project calls.
using System.Reflection;
using SeldeVia.SharedKernel.Monads;

namespace SeldeVia.SharedKernel;

/// <summary>
/// A smart enumeration: a closed set of named instances declared as public static fields of TEnum.
/// </summary>
public abstract class Enumeration<TEnum, TKey>
    where TEnum : Enumeration<TEnum, TKey>
    where TKey : notnull
{
    // Read on first lookup, never while TEnum's own static fields are being initialised.
    private static readonly Lazy<TEnum[]> Members = new(() => typeof(TEnum)
        .GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
        .Where(field => field.FieldType == typeof(TEnum))
        .Select(field => (TEnum)field.GetValue(null)!)
        .ToArray());

    protected Enumeration(string name, TKey value)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; }

    public TKey Value { get; }

    public static Maybe<TEnum> FromName(string name, bool ignoreCase = false)
    {
        var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
        return Maybe<TEnum>.With(Members.Value.FirstOrDefault(member => string.Equals(member.Name, name, comparison)));
    }

    public static IReadOnlyCollection<TEnum> GetAll() => Members.Value;

    public override bool Equals(object? obj) =>
        obj is Enumeration<TEnum, TKey> other && other.GetType() == GetType() && EqualityComparer<TKey>.Default.Equals(Value, other.Value);

    public override int GetHashCode() => HashCode.Combine(GetType(), Value);

    public override string ToString() => Name;

    public static bool operator ==(Enumeration<TEnum, TKey>? left, Enumeration<TEnum, TKey>? right) =>
        left?.Equals(right) ?? right is null;

    public static bool operator !=(Enumeration<TEnum, TKey>? left, Enumeration<TEnum, TKey>? right) => !(left == right);
}

public abstract class Enumeration<TEnum> : Enumeration<TEnum, int>
    where TEnum : Enumeration<TEnum>
{
    protected Enumeration(string name, int value) : base(name, value)
    {
    }
}
