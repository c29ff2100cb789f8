using StrategyCenter.Core.Domain;
using StrategyCenter.Core.UseCases.Common;

using FuturesAI.SharedKernel.Monads;

namespace StrategyCenter.Core.UseCases;

public sealed record ListUsersQuery(string? Role)
    : IQuery<Result<IEnumerable<UserEntity>>>;
