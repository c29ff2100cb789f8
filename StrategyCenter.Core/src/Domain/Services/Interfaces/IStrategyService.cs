/*
 * Declares a strategy lookup gated by a user account and a caller-supplied permission flag,
 * returning the strategy wrapped in Maybe.
 */
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain.Services.Interfaces;

public interface IStrategyService
{
	Task<Maybe<StrategyEntity>> VerifyPermissionAndGetAsync(StrategyId strategyId, UserAccount userAccount, bool hasPermission, CancellationToken cancellationToken = default);
}
