/*
 * Deletes a user by account. The account text is validated, the user is looked up, and the user is
 * then removed from the repository and the change committed through the unit of work.
 */
using Microsoft.AspNetCore.Authorization;

using SeldeVia.SharedKernel.Monads;

using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Abstractions;

namespace StrategyCenter.Core.UseCases;

internal sealed class DeleteUserCommandHandler(
    IUnitOfWork _unitOfWork) : ICommandHandler<DeleteUserCommand, Result<UserEntity>>
{
    [AllowAnonymous]
    public async Task<Result<UserEntity>> Handle(DeleteUserCommand command, CancellationToken cancellationToken)
    {
        var userAccount = UserAccount.From(command.Account);
        if (userAccount.HasError)
        {
            return userAccount.Errors.First().ToResult<UserEntity>();
        }

        var userMaybe = await _unitOfWork.UserRepository.GetByIdAsync(userAccount.Value, cancellationToken);
        // A valid but unknown account yields NotFoundAccount, and nothing is removed or committed.
        if (userMaybe.IsNull)
        {
            return DomainErrors.User.NotFoundAccount(userAccount.Value).ToResult<UserEntity>();
        }

        _unitOfWork.UserRepository.Remove(userMaybe.Value);
        await _unitOfWork.CommitAsync(cancellationToken);

        // The result holds the entity that was removed.
        return userMaybe.Value.ToResult<UserEntity>();
    }
}
