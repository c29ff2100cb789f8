/*
 * Creates a user from a CreateUserCommand. The account, password and role name are checked in
 * turn, an existing user with the same account is rejected, and the new entity is added and
 * committed through the unit of work. Each failing step returns only its first error straight
 * away, so later steps and storage are not reached.
 */
using Microsoft.AspNetCore.Authorization;

using SeldeVia.SharedKernel.Monads;

using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Abstractions;

namespace StrategyCenter.Core.UseCases;

internal sealed class CreateUserCommandHandler(
    IUnitOfWork _unitOfWork) : ICommandHandler<CreateUserCommand, Result<UserEntity>>
{
    [AllowAnonymous]
    public async Task<Result<UserEntity>> Handle(CreateUserCommand command, CancellationToken cancellationToken)
    {
        var userAccount = UserAccount.From(command.Account);
        if (userAccount.HasError)
        {
            return userAccount.Errors.First().ToResult<UserEntity>();
        }

        var password = UserPassword.PlainText(command.Password);
        if (password.HasError)
        {
            return password.Errors.First().ToResult<UserEntity>();
        }

        var role = Enumeration<RoleType, int>.FromName(command.Role);
        if (role.IsNull)
        {
            return DomainErrors.User.InvalidRoleType().ToResult<UserEntity>();
        }

        // Duplicates are found by looking the validated account up as the repository key, and a
        // hit returns AccountAlreadyExists instead of creating a user.
        var existingUser = await _unitOfWork.UserRepository.GetByIdAsync(userAccount.Value, cancellationToken);
        if (existingUser.HasValue)
        {
            return DomainErrors.User.AccountAlreadyExists(userAccount.Value).ToResult<UserEntity>();
        }

        // Name is validated only here, by the entity factory, after the repository lookup has
        // already run.
        var user = UserEntity.Create(userAccount.Value, password.Value, command.Name, role.Value);
        if (user.HasError)
        {
            return user.Errors.First().ToResult<UserEntity>();
        }

        _unitOfWork.UserRepository.Add(user.Value);
        await _unitOfWork.CommitAsync(cancellationToken);

        return user.Value.ToResult<UserEntity>();
    }
}
