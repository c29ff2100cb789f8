/*
 * Holds an access token and a refresh token as one immutable value with record equality, built
 * positionally and taken apart by tuple deconstruction.
 */
namespace StrategyCenter.Core.Abstractions;

public sealed record JwtToken
{
    public JwtToken(string AccessToken, string RefreshToken)
    {
        this.AccessToken = AccessToken;
        this.RefreshToken = RefreshToken;
    }

    public string AccessToken { get; init; }

    public string RefreshToken { get; init; }

    public void Deconstruct(out string AccessToken, out string RefreshToken)
    {
        AccessToken = this.AccessToken;
        RefreshToken = this.RefreshToken;
    }
}
