/*
 * Validates an account id: it must contain a non-blank character and be at most 128 characters
 * long, and the text is kept as given, without trimming.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain;

public sealed class UserAccount : SingleValueObject<string>
{
    public const int MaxLength = 128;

    private UserAccount(string value) : base(value)
    {
    }

    public static ErrorOr<UserAccount> From(string id)
    {
        if (string.IsNullOrWhiteSpace(id))
        {
            return Error.Invalid("帳號不可為空").ToErrorOr<UserAccount>();
        }

        if (id.Length > MaxLength)
        {
            return Error.Invalid($"帳號長度不可大於{MaxLength}").ToErrorOr<UserAccount>();
        }

        return new UserAccount(id).ToErrorOr();
    }

    /// <summary>
    /// Administrator is built directly and skips the checks in From; Null is a plain null
    /// reference.
    /// </summary>
    public static readonly UserAccount Administrator = new("Administrator");
    public static readonly UserAccount? Null = null;
}
