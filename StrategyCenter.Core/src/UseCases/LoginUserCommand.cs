/*
 * Carries the account and password submitted to log in; the reply is a JwtToken.
 */
using SeldeVia.SharedKernel.Monads;

using StrategyCenter.Core.Abstractions;

namespace StrategyCenter.Core.UseCases;

public sealed record LoginUserCommand(string Account, string Password)
    : ICommand<Result<JwtToken>>;
