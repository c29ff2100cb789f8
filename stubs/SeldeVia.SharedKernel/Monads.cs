// Stand-in for the maker's shared kernel library (not served by any registry): only the members the project calls.
namespace SeldeVia.SharedKernel.Monads;

/// <summary>
/// The outcome of an operation that returns no value: success, or the error that stopped it.
/// </summary>
public class Result
{
    private Result(Error? error) => _error = error;

    private readonly Error? _error;

    public static Result Success { get; } = new(null);

    public static Result Failure(Error error) => new(error);

    public bool IsSuccess => _error is null;

    public bool IsFailure => !IsSuccess;

    public Error Error => _error ?? throw new InvalidOperationException("A successful result has no error.");
}

/// <summary>
/// The outcome of an operation that returns a value: the value, or the error that stopped it.
/// </summary>
public class Result<T>
{
    private readonly T? _value;
    private readonly Error? _error;

    private Result(T? value, Error? error)
    {
        _value = value;
        _error = error;
    }

    public static Result<T> With(T value) => new(value, null);

    public static Result<T> Failure(Error error) => new(default, error);

    public bool IsSuccess => _error is null;

    public bool IsFailure => !IsSuccess;

    public T Value => IsSuccess ? _value! : throw new InvalidOperationException($"A failed result has no value: {_error}");

    public Error Error => _error ?? throw new InvalidOperationException("A successful result has no error.");

    public static implicit operator Result<T>(T value) => With(value);

    public static implicit operator Result<T>(Error error) => Failure(error);
}

/// <summary>
/// A value that may be absent.
/// </summary>
public readonly struct Maybe<T>
{
    private readonly T? _value;

    private Maybe(T? value)
    {
        _value = value;
        HasValue = value is not null;
    }

    public static Maybe<T> Null => default;

    public static Maybe<T> With(T? value) => new(value);

    public bool HasValue { get; }

    public bool IsNull => !HasValue;

    public T Value => HasValue ? _value! : throw new InvalidOperationException($"Maybe<{typeof(T).Name}> has no value.");

    public T? ValueOrDefault => _value;

    public Maybe<T> Else(T fallback) => HasValue ? this : With(fallback);
}

/// <summary>
/// A value, or the errors that kept it from being made.
/// </summary>
public readonly struct ErrorOr<T>
{
    private readonly T? _value;
    private readonly IReadOnlyList<Error>? _errors;

    private ErrorOr(T? value, IReadOnlyList<Error>? errors)
    {
        _value = value;
        _errors = errors;
    }

    public static ErrorOr<T> From(IEnumerable<Error> errors) => new(default, errors.ToArray());

    public bool HasError => _errors is { Count: > 0 };

    public bool IsError => HasError;

    public IReadOnlyList<Error> Errors => _errors ?? Array.Empty<Error>();

    public T Value => HasError ? throw new InvalidOperationException($"No value: {Errors[0]}") : _value!;

    public T? ValueOrDefault => HasError ? default : _value;

    public static implicit operator ErrorOr<T>(T value) => new(value, null);

    public static implicit operator ErrorOr<T>(Error error) => new(default, new[] { error });
}

public static class MonadExtensions
{
    public static Result<T> ToResult<T>(this T value) => Result<T>.With(value);

    public static async Task<Result<T>> ToResult<T>(this Task<T> task) => Result<T>.With(await task);

    public static Result<T> ToResult<T>(this Error error) => Result<T>.Failure(error);

    public static Result ToResult(this Error error) => Result.Failure(error);

    public static ErrorOr<T> ToErrorOr<T>(this T value) => value;

    public static ErrorOr<T> ToErrorOr<T>(this Error error) => error;

    public static ErrorOr<T> ToErrorOr<T>(this IEnumerable<Error> errors) => ErrorOr<T>.From(errors);

    public static Maybe<T> ToMaybe<T>(this T? value) => Maybe<T>.With(value);
}
