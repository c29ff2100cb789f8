/*
 * Carries the raw account, password, name and role name for creating a user.
 */
using SeldeVia.SharedKernel.Monads;

using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases;

public sealed record CreateUserCommand(string Account, string Password, string Name, string Role)
  : ICommand<Result<UserEntity>>;
