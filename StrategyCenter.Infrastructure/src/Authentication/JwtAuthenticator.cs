/*
 * Checks a bearer token in two ways and returns a principal for it. The token is first looked up
 * among the fixed tokens loaded by JwtProvider. A match yields a principal built directly from its
 * account and role, with no signature, issuer or lifetime check. Any other token is validated as a
 * JWT that must carry issuer StrategyReceiver, must not be expired and must be signed with the
 * configured symmetric key.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Common;

namespace StrategyCenter.Infrastructure.Authentication;

public sealed class JwtAuthenticator : IJwtAuthenticator
{
    private IJwtProvider jwtProvider;

    public JwtAuthenticator(IJwtProvider _jwtProvider)
    {
        jwtProvider = _jwtProvider;
    }

    public bool ValidateToken(string token, out ClaimsPrincipal? principal)
    {
        var tokenHandler = new JwtSecurityTokenHandler();
        // The key is read on every call, so a missing JwtSettings:SignKey throws here even for
        // fixed tokens, and the try below does not catch it.
        var key = System.Text.Encoding.UTF8.GetBytes(ConfigurationHelper.Config.GetValue<string>("JwtSettings:SignKey") ?? throw new Exception("Can't get SignKey from appsetting"));

        var tokenInfo = jwtProvider.GetHardCodeTokenInfo(token);
        if (tokenInfo.HasValue)
        {
            var claims = new List<Claim>
            {
                new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", tokenInfo.Value.Account),
                new Claim("http://schemas.microsoft.com/ws/2008/06/identity/claims/role", tokenInfo.Value.Role)
            };

            // Giving an authentication type makes IsAuthenticated true. The default name claim
            // type matches the name claim above, so Identity.Name returns the account.
            var claimsIdentity = new ClaimsIdentity(claims, authenticationType: "CustomTokenAuth");

            principal = new ClaimsPrincipal(claimsIdentity);
            return true;
        }

        try
        {
            // Audience is not checked. The handler maps an inbound sub claim to the nameidentifier
            // type by default, which is why that type serves as the name claim.
            principal = tokenHandler.ValidateToken(token, new TokenValidationParameters
            {
                NameClaimType = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier",
                RoleClaimType = "http://schemas.microsoft.com/ws/2008/06/identity/claims/role",
                ValidateIssuer = true,
                ValidIssuer = "StrategyReceiver",
                ValidateAudience = false,
                ValidateLifetime = true,
                ValidateIssuerSigningKey = true,
                RequireSignedTokens = true,
                IssuerSigningKey = new SymmetricSecurityKey(key)
            }, out var _);

            return true;
        }
        catch
        {
            // Every validation failure ends here, including a bad signature, a wrong issuer, an
            // expired token or malformed text. The cause is discarded and only false is returned.
            principal = null;
            return false;
        }
    }
}
