// Stand-in for the maker's shared kernel library (not served by any registry): only the members the project calls.
namespace SeldeVia.SharedKernel;

/// <summary>
/// A value object: two instances of the same type with the same atomic values are equal.
/// </summary>
public abstract class ValueObject
{
    protected abstract IEnumerable<object> GetAtomicValues();

    public override bool Equals(object? obj) =>
        obj is ValueObject other && other.GetType() == GetType() && GetAtomicValues().SequenceEqual(other.GetAtomicValues());

    public override int GetHashCode() =>
        GetAtomicValues().Aggregate(GetType().GetHashCode(), (hash, value) => HashCode.Combine(hash, value));

    public static bool operator ==(ValueObject? left, ValueObject? right) => left?.Equals(right) ?? right is null;

    public static bool operator !=(ValueObject? left, ValueObject? right) => !(left == right);
}

/// <summary>
/// A value object that wraps one value.
/// </summary>
public abstract class SingleValueObject<T> : ValueObject
    where T : notnull
{
    protected SingleValueObject(T value) => Value = value;

    public T Value { get; }

    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return Value;
    }

    public override string ToString() => Value.ToString() ?? string.Empty;
}
