namespace StrategyCenter.Core.Domain.Entities.Instruments;

/// <summary>
/// A time-zone id (Windows form, e.g. "Taipei Standard Time") that this machine knows.
/// </summary>
public sealed class Timezone : SingleValueObject<string>
{
    private Timezone(string value, TimeZoneInfo info) : base(value) => Info = info;

    public TimeZoneInfo Info { get; }

    public static ErrorOr<Timezone> From(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return Error.Invalid("時區不可為空");

        return TimeZoneInfo.TryFindSystemTimeZoneById(value, out var info)
            ? new Timezone(value, info)
            : Error.Invalid($"無效的時區: {value}");
    }
}
