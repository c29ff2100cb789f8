/*
 * Holds the fixed tokens listed under JwtSettings:DefaultTokens and issues signed JWTs for users.
 * The constructor reads that configuration section once, so later changes take effect only in a
 * new instance. JwtAuthenticator looks fixed tokens up by their exact string through
 * GetHardCodeTokenInfo. GenerateToken puts the user's account, role and readable strategies into
 * claims and signs them with HMAC-SHA256 using the configured sign key, the same key and issuer
 * JwtAuthenticator validates against.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;

using RoleTypeEnum = StrategyCenter.Core.Domain.RoleType;

namespace StrategyCenter.Infrastructure.Authentication;

public sealed class JwtProvider : IJwtProvider
{
    /// <summary>
    /// Keyed by the token string itself and compared case-sensitively by the default string
    /// comparer.
    /// </summary>
    private readonly Dictionary<string, TokenInfo> _hardCodeTokenInfo = [];

    public JwtProvider(ILogger<JwtProvider> logger)
    {
        var section = ConfigurationHelper.Config.GetSection("JwtSettings:DefaultTokens");

        foreach (var item in section.GetChildren())
        {
            // A child's key is the token and its value is the role name. For example, a child with
            // key T and value R maps token T to role R, provided R names a RoleType.
            var key = item.Key;
            var roleString = item.Value ?? string.Empty;
            // Entries whose value names no RoleType are skipped with a warning. For the rest, the
            // stored role is the text as configured, not the enum's own name.
            var roleType = Enumeration<RoleTypeEnum, int>.FromName(roleString, true);
            if (roleType.HasValue)
            {
                _hardCodeTokenInfo[key] = new TokenInfo(key, roleString);
            }
            else
            {
                logger.LogWarning("Default token cant set invalid role type {roleType}", roleString);
            }
        }
    }

    public Maybe<TokenInfo> GetHardCodeTokenInfo(string token)
    {
        if (_hardCodeTokenInfo.TryGetValue(token, out var value))
        {
            return Maybe<TokenInfo>.With(value);
        }

        return Maybe<TokenInfo>.Null;
    }

    public JwtToken GenerateToken(UserEntity user, long expireMinutes)
    {
        // Salespeople always get a 30-minute token, whatever expireMinutes the caller passes.
        if (user.Role == RoleType.Salesperson)
        {
            expireMinutes = 30;
        }

        var issuer = "StrategyReceiver";
        var signKey = ConfigurationHelper.Config.GetValue<string>("JwtSettings:SignKey") ?? throw new Exception("Can't get SignKey from appsetting");
        // Strategies become comma-joined text, so values 3 and 7 give "3,7". A null collection
        // gives an empty claim value.
        var readableStrategies = user.ReadableStrategies != null ? Array.ConvertAll(user.ReadableStrategies.ToArray(), x => x.ToString()) : [];

        var claims = new List<Claim>
        {
            new Claim("iss", issuer),
            new Claim("sub", user.Account),
            new Claim("exp", DateTimeOffset.UtcNow.AddMinutes(expireMinutes).ToUnixTimeSeconds().ToString()),
            new Claim("iat", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString()),
            new Claim("jti", Guid.NewGuid().ToString()),
            new Claim("""http://schemas.microsoft.com/ws/2008/06/identity/claims/role""", user.Role.ToString()),
            new Claim("readableStrategies", string.Join(",", readableStrategies))
        };

        var claimsIdentity = new ClaimsIdentity(claims);
        var securityKey = new SymmetricSecurityKey(System.Text.Encoding.UTF8.GetBytes(signKey));
        var signingCredentials = new SigningCredentials(securityKey, "http://www.w3.org/2001/04/xmldsig-more#hmac-sha256");

        // The issuer set here must equal the ValidIssuer that JwtAuthenticator requires, or
        // validation fails.
        var tokenDescriptor = new SecurityTokenDescriptor
        {
            Issuer = issuer,
            Subject = claimsIdentity,
            Expires = DateTimeWrapper.Now.AddMinutes(expireMinutes),
            SigningCredentials = signingCredentials,
        };

        var tokenHandler = new JwtSecurityTokenHandler();
        var token = tokenHandler.CreateToken(tokenDescriptor);
        // Only the token string is filled in; the second value is always empty.
        return new JwtToken(tokenHandler.WriteToken(token), string.Empty);
    }
}
