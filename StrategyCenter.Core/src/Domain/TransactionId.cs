/*
 * Wraps a long transaction id, with -1 as Null, and orders ids by their numeric value.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain;

public sealed class TransactionId : SingleValueObject<long>, IComparable<TransactionId>
{
    // NULL
    public static readonly TransactionId Null = new(-1L);

    private TransactionId(long value) : base(value)
    {
    }

    public static TransactionId From(long value)
    {
        return new TransactionId(value);
    }

    public static bool operator <=(TransactionId left, TransactionId right) => left.CompareTo(right) <= 0;

    public static bool operator >=(TransactionId left, TransactionId right) => left.CompareTo(right) >= 0;

    public int CompareTo(TransactionId? other)
    {
        // A null id sorts below every id, so From(3).CompareTo(null) is 1; the <= and >= operators
        // call CompareTo on their left side, which therefore must not be null.
        if (other is null)
        {
            return 1;
        }

        return Value.CompareTo(other.Value);
    }
}
