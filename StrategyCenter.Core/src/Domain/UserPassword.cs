/*
 * Wraps a password as either plain text or a BCrypt hash, tracked by Hashed. PlainText only caps
 * the length at MaxLength. The strength rules run later, inside Hash, which rejects weak or
 * already-hashed values, copies the text into a read-only SecureString and returns a new hashed
 * UserPassword built from HashSecureString. HashedPassword wraps a stored hash with no checks, and
 * Verify tests a plain-text instance against such a hash.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Text.RegularExpressions;
using BCrypt.Net;
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain.Common;

namespace StrategyCenter.Core.Domain;

public sealed class UserPassword : SingleValueObject<string>
{
    public const int MaxLength = 128;

    /// <summary>
    /// Each pattern only has to match once anywhere in the text; the 100 ms timeout bounds how long
    /// a single match may run.
    /// </summary>
    private static readonly Regex hasUpper = new("[A-Z]+", RegexOptions.None, TimeSpan.FromMilliseconds(100));
    private static readonly Regex hasLower = new("[a-z]+", RegexOptions.None, TimeSpan.FromMilliseconds(100));
    private static readonly Regex hasNumber = new(@"\d+", RegexOptions.None, TimeSpan.FromMilliseconds(100));
    private static readonly Regex hasNonalphas = new(@"\W+", RegexOptions.None, TimeSpan.FromMilliseconds(100));


    private UserPassword(string value, bool hashed) : base(value)
    {
        Hashed = hashed;
    }

    public bool Hashed { get; private init; }


    /// <summary>
    /// Both bounds are inclusive: with the defaults of 6 to 20, a 5-character value fails and a
    /// 20-character value passes.
    /// </summary>
    private static bool ValidateLength(string value, int min = 6, int max = 20)
    {
        return value.Length >= min && value.Length <= max;
    }

    /// <summary>
    /// These checks return 1 or 0 rather than bool so that ValidateStrength can add them up to
    /// count the character classes present.
    /// </summary>
    private static int ValidateHasUpper(string value)
    {
        return hasUpper.IsMatch(value) ? 1 : 0;
    }

    private static int ValidateHasLower(string value)
    {
        return hasLower.IsMatch(value) ? 1 : 0;
    }

    private static int ValidateHasNumber(string value)
    {
        return hasNumber.IsMatch(value) ? 1 : 0;
    }

    private static int ValidateHasNonalpha(string value)
    {
        return hasNonalphas.IsMatch(value) ? 1 : 0;
    }

    /// <summary>
    /// For Evtavik the password needs 8 to 20 characters and at least three of four classes, e.g.
    /// "abcDEF12" passes with lower, upper and digit. Every other organisation checks length only.
    /// "_" matches \w, so it does not count as a symbol.
    /// </summary>
    private static bool ValidateStrength(string value)
    {
        if (ConfigurationHelper.OrganizationEquals(Organization.Evtavik.Name))
        {
            //大於等於8個字元, 且大小寫英⽂數字特殊符號，三種以上
            if (ValidateLength(value, 8, 20)
                && ValidateHasUpper(value) + ValidateHasLower(value) +
                ValidateHasNumber(value) + ValidateHasNonalpha(value) >= 3)
            {
                return true;
            }
        }
        else if (ValidateLength(value))
        {
            return true;
        }

        return false;
    }

    public static ErrorOr<UserPassword> PlainText(string value)
    {
        // Only the 128-character cap is checked here, so a 21- to 128-character value is accepted
        // now but fails the 20-character strength limit when hashed.
        if (value.Length > MaxLength)
        {
            return Error.Invalid($"密碼長度不可大於{MaxLength}").ToErrorOr<UserPassword>();
        }

        return new UserPassword(value, false).ToErrorOr();
    }

    public static ErrorOr<UserPassword> HashedPassword(string value)
    {
        // No validation is done: the value is taken as an existing hash and marked Hashed.
        return new UserPassword(value, true).ToErrorOr();
    }

    public ErrorOr<UserPassword> Hash()
    {
        if (!ValidateStrength(Value))
        {
            return Error.Invalid("密碼強度須滿足規則").ToErrorOr<UserPassword>();
        }

        if (Hashed)
        {
            return Error.Invalid("密碼已經過雜湊處理").ToErrorOr<UserPassword>();
        }

        var securePassword = new SecureString();
        //Load chars into the securestring.
        Value.ToCharArray().ToList().ForEach(securePassword.AppendChar);
        securePassword.MakeReadOnly();
        // Any exception from hashing, including the ArgumentNullException that HashSecureString
        // throws on empty text, becomes an Invalid error carrying the exception message.
        try
        {
            return HashedPassword(HashSecureString(securePassword));
        }
        catch (Exception ex)
        {
            return Error.Invalid(ex.Message).ToErrorOr<UserPassword>();
        }
    }

    public bool Verify(UserPassword hashedPassword)
    {
        // Both guards throw rather than return false: the instance must be plain text and the
        // argument a stored hash.
        if (Hashed)
        {
            throw new ArgumentException("The caller can't be a hashed password");
        }

        if (!hashedPassword.Hashed)
        {
            throw new ArgumentException("The input must be a hashed password.");
        }

        // enhancedEntropy is false, matching the plain BCrypt.HashPassword call in
        // HashSecureString.
        return BCrypt.Net.BCrypt.Verify(Value, hashedPassword.Value, false, HashType.SHA384);
    }

    private static string HashSecureString(SecureString securePassword)
    {
        ArgumentNullException.ThrowIfNull(securePassword, nameof(securePassword));

        // Declared outside the try block so the finally block can zero and free the unmanaged copy
        // made from the SecureString.
        nint bstrPassword = nint.Zero;
        try
        {
            // 安全地解密密碼以便 BCrypt 可以哈希它
            bstrPassword = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
            string? plainPassword = Marshal.PtrToStringUni(bstrPassword);
            if (string.IsNullOrEmpty(plainPassword))
            {
                throw new ArgumentNullException(nameof(plainPassword), "無法取得密碼明文");
            }
            // 使用 BCrypt 哈希密碼
            return BCrypt.Net.BCrypt.HashPassword(plainPassword);
        }
        finally
        {
            // 確保非管理記憶體被正確清理
            Marshal.ZeroFreeGlobalAllocUnicode(bstrPassword);
        }
    }
}
