/*
 * Carries the raw account text of the single user to fetch.
 */
using SeldeVia.SharedKernel.Monads;

using StrategyCenter.Core.UseCases.Common;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases;

public sealed record GetUserQuery(string Account) : IQuery<Result<UserEntity>>;
