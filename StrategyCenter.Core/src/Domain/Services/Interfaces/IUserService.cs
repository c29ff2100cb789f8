/*
 * Declares lookups from a user account to its accessible strategy ids, and from a strategy id back
 * to an optional account.
 */
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain.Services.Interfaces;

public interface IUserService
{
    Task<IEnumerable<StrategyId>> GetAccessibleStrategyIdsAsync(UserAccount account);
    Task<Maybe<UserAccount>> GetAccountByStrategyId(StrategyId strategyId);
}
