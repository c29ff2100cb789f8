// Stand-in for the maker's shared kernel library (not served by any registry): only the members the project calls.
namespace SeldeVia.SharedKernel;

public enum ErrorType
{
    Invalid,
    NotFound,
    Conflict,
    Forbidden,
    Unexpected,
    Unavailable
}

/// <summary>
/// A domain error: its kind and a message for the caller.
/// </summary>
public readonly struct Error
{
    private Error(ErrorType type, string message)
    {
        Type = type;
        Message = message;
    }

    public ErrorType Type { get; }

    public string Message { get; }

    public static Error Invalid(string message) => new(ErrorType.Invalid, message);
    public static Error NotFound(string message) => new(ErrorType.NotFound, message);
    public static Error Conflict(string message) => new(ErrorType.Conflict, message);
    public static Error Forbidden(string message) => new(ErrorType.Forbidden, message);
    public static Error Unexpected(string message) => new(ErrorType.Unexpected, message);
    public static Error Unavailable(string message) => new(ErrorType.Unavailable, message);

    public override string ToString() => Message;
}
