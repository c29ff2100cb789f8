/*
 * Looks up access links between user accounts and strategies through the unit of work. It returns
 * an empty sequence or Maybe.Null when the account, user or strategy does not exist.
 */
using System.Security.Claims;
using SeldeVia.SharedKernel.Monads;
using SeldeVia.SharedKernel.Specifications;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Services.Interfaces;

namespace StrategyCenter.Core.Domain.Services.Implementations;

public sealed class UserService : IUserService
{
    readonly IUnitOfWork _unitOfWork;

    public UserService(IUnitOfWork _unitOfWork)
    {
        this._unitOfWork = _unitOfWork;
    }
    
    /// <summary>
    /// 獲取該 UserAccount 被授權的所有策略
    /// </summary>
    [AllowAnonymous]
    public async Task<IEnumerable<StrategyId>> GetAccessibleStrategyIdsAsync(UserAccount account)
    {
        // A null account or an unknown user yields an empty sequence rather than an error.
        if (account is null)
            return [];

        var user = await _unitOfWork.UserRepository.GetByIdAsync(account);
        if (user.IsNull)
            return [];
        
        // Maps the user's stored readable strategy values to StrategyId; Select is deferred, so
        // the mapping runs when the caller enumerates the result.
        return user.Value.ReadableStrategies.Select(StrategyId.From);
    }

    [AllowAnonymous]
    public async Task<Maybe<UserAccount>> GetAccountByStrategyId(StrategyId strategyId)
    {
        var strategy = await _unitOfWork.StrategyRepository.GetByIdAsync(strategyId);
        if (strategy.IsNull)
            return Maybe<UserAccount>.Null;
        
        return strategy.Value.UserAccount.ToMaybe();
    }
}
