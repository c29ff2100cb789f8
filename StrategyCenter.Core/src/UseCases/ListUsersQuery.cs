/*
 * Lists users, optionally narrowed to the role named by Role.
 */
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.UseCases.Common;

using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.UseCases;

public sealed record ListUsersQuery(string? Role)
    : IQuery<Result<IEnumerable<UserEntity>>>;
