/*
 * Supplies UTC time with an optional frozen override: Set stores a value that Now returns until
 * Reset clears it, and DefaultInterval, the bound helpers and the Taipei parser all read Now. The
 * bound helpers fill missing ends from a six-day default window and tag unspecified kinds as UTC.
 */
using System.Globalization;

namespace StrategyCenter.Core.Domain.Common;

public static class DateTimeWrapper
{
    private static DateTime? _dateTime;
    public static DateTime? Null => null;
    public static DateTime Now => _dateTime ?? DateTime.UtcNow;

    public static DateTime MinValue => new(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static DateTime MaxValue => DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc);

    public static void Set(DateTime setDateTime)
    {
        _dateTime = setDateTime;
    }

    public static void Reset()
    {
        _dateTime = null;
    }

    public static (DateTime defaultStart, DateTime defaultEnd) DefaultInterval()
    {
        var now = Now.Date;
        // The window runs from midnight five days before today to midnight after today, so it
        // spans six whole days.
        return (now.AddDays(-5), now.AddDays(1));
    }

    public static DateTime HandleDatetimeGte(this DateTime? datetimeGte)
    {
        // A null start or DateTime.MinValue falls back to the window's start.
        if (!datetimeGte.HasValue || datetimeGte == DateTime.MinValue)
        {
            (DateTime defaultStart, DateTime _) = DefaultInterval();
            datetimeGte = defaultStart;
        }

        // SpecifyKind only relabels the Kind; the clock value is not shifted.
        if (datetimeGte.Value.Kind == DateTimeKind.Unspecified)
        {
            datetimeGte = DateTime.SpecifyKind(datetimeGte.Value, DateTimeKind.Utc);
        }

        return datetimeGte.Value;
    }

    public static DateTime HandleDatetimeLte(this DateTime? datetimeLte)
    {
        if (!datetimeLte.HasValue || datetimeLte == DateTime.MinValue)
        {
            (_, DateTime defaultEnd) = DefaultInterval();
            datetimeLte = defaultEnd;
        }
        else if (datetimeLte.Value.TimeOfDay == new TimeSpan(0, 0, 0))
        {
            // An upper bound given as a bare midnight becomes 15:59:59 on that same date; any
            // other time of day is kept as is.
            datetimeLte = datetimeLte.Value.Date + new TimeSpan(15, 59, 59);
        }

        if (datetimeLte.Value.Kind == DateTimeKind.Unspecified)
        {
            datetimeLte = DateTime.SpecifyKind(datetimeLte.Value, DateTimeKind.Utc);
        }

        return datetimeLte.Value;
    }

    public static DateTime StringToTaiwanTimezoneDateTime(string datetimeStr, string format = "yyyy-MM-dd HH:mm:ss")
    {
        var dateTimeOffset = DateTimeOffset.ParseExact(datetimeStr, format, CultureInfo.InvariantCulture);
        var taiwanTimeZone = TimeZoneInfo.FindSystemTimeZoneById("Taipei Standard Time");
        // The parsed offset is dropped: the wall-clock time is reinterpreted at Taipei's base
        // offset, converted to UTC, then capped at Now so a later time is never returned.
        dateTimeOffset = new DateTimeOffset(dateTimeOffset.DateTime, taiwanTimeZone.BaseUtcOffset);
        var utcDateTime = dateTimeOffset.UtcDateTime;
        return utcDateTime <= Now ? utcDateTime : Now;
    }
}
