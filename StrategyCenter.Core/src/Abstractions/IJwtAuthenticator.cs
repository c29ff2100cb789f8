/*
 * Validates a JWT string, reporting success and handing back the resulting claims principal.
 */
using System.Security.Claims;
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Abstractions;

public interface IJwtAuthenticator
{
    bool ValidateToken(string token, out ClaimsPrincipal? principal);
}
