/*
 * Issues JWTs for users, by default lasting 525600 minutes (525600 / 60 / 24 = 365 days), and
 * resolves fixed token info from a token string.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.Abstractions;

public interface IJwtProvider
{
    Maybe<TokenInfo> GetHardCodeTokenInfo(string token);
    JwtToken GenerateToken(UserEntity user, long expireMinutes = 525600);
}
