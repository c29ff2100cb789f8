/*
 * Issues a JWT for an existing user. The account is validated, the user is loaded and its login
 * permission is checked, and only then does the JWT provider build the token.
 */
using Microsoft.AspNetCore.Authorization;

using SeldeVia.SharedKernel.Monads;

using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Users.GenerateToken;

internal sealed class GenerateTokenCommandHandler(
    IUnitOfWork _unitOfWork,
    IJwtProvider _jwtProvider) : IQueryHandler<GenerateTokenCommand, Result<JwtToken>>
{
    [AllowAnonymous]
    public async Task<Result<JwtToken>> Handle(GenerateTokenCommand command, CancellationToken cancellationToken)
    {
        var userAccount = UserAccount.From(command.Account);
        if (userAccount.HasError)
        {
            return userAccount.Errors.First().ToResult<JwtToken>();
        }

        var userMaybe = await _unitOfWork.UserRepository.GetByIdAsync(userAccount.Value, cancellationToken);
        if (userMaybe.IsNull)
        {
            return DomainErrors.User.NotFoundAccount(userAccount.Value).ToResult<JwtToken>();
        }
        // A stored user whose EnableLogin is false is refused with LoginDisable even though the
        // account exists.
        if (!userMaybe.Value.EnableLogin)
        {
            return DomainErrors.User.LoginDisable(userAccount.Value).ToResult<JwtToken>();
        }

        // ExpiryDays is multiplied by 1440 as a long before it reaches the provider, so 7 days
        // passes 10080.
        return _jwtProvider.GenerateToken(userMaybe.Value, 1440L * command.ExpiryDays).ToResult<JwtToken>();
    }
}
