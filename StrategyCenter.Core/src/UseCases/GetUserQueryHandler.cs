/*
 * Fetches one user by account. Invalid account text returns the first validation error, an account
 * with no stored user returns NotFoundAccount, and otherwise the stored entity is returned. The
 * handler only reads through the unit of work and never commits.
 */
using Microsoft.AspNetCore.Authorization;

using SeldeVia.SharedKernel.Monads;

using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases;

internal sealed class GetUserQueryHandler(IUnitOfWork _unitOfWork)
    : IQueryHandler<GetUserQuery, Result<UserEntity>>
{
    [AllowAnonymous]
    public async Task<Result<UserEntity>> Handle(GetUserQuery query, CancellationToken cancellationToken)
    {
        var userAccount = UserAccount.From(query.Account);
        if (userAccount.HasError)
        {
            return userAccount.Errors.First().ToResult<UserEntity>();
        }

        var userMaybe = await _unitOfWork.UserRepository.GetByIdAsync(userAccount.Value, cancellationToken);
        if (userMaybe.IsNull)
        {
            return DomainErrors.User.NotFoundAccount(userAccount.Value).ToResult<UserEntity>();
        }

        return userMaybe.Value.ToResult<UserEntity>();
    }
}
