/*
 * Carries the raw account of the user to delete.
 */
using SeldeVia.SharedKernel.Monads;

using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases;

public sealed record DeleteUserCommand(string Account)
    : ICommand<Result<UserEntity>>;
