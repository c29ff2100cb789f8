/*
 * Pairs an account with its role as an immutable value with record equality, built positionally
 * and deconstructible into both strings.
 */
namespace StrategyCenter.Core.Abstractions;

public sealed record TokenInfo
{
    public TokenInfo(string Account, string Role)
    {
        this.Account = Account;
        this.Role = Role;
    }

    public string Account { get; init; }

    public string Role { get; init; }

    public void Deconstruct(out string Account, out string Role)
    {
        Account = this.Account;
        Role = this.Role;
    }
}
