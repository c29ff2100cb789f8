/*
 * Query for a JWT for an account, with the expiry given in days.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Users.GenerateToken;

public sealed record GenerateTokenCommand(
    string Account,
    long ExpiryDays)
    : IQuery<Result<JwtToken>>;
