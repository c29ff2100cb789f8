/*
 * Looks up a strategy by id through the unit of work's strategy repository, using a specification
 * built with the caller's account, or with UserAccount.Null when hasPermission is true.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Entities;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Specifications;

namespace StrategyCenter.Core.Domain.Services.Implementations;

public sealed class StrategyService : IStrategyService
{
    private readonly IUnitOfWork _unitOfWork;
    
    public StrategyService(IUnitOfWork _unitOfWork)
    {
        this._unitOfWork = _unitOfWork;
    }
    
    /// <summary>
    /// Returns the strategy only when the spec matches; callers get an empty Maybe otherwise.
    /// </summary>
    [AllowAnonymous]
    public async Task<Maybe<StrategyEntity>> VerifyPermissionAndGetAsync(StrategyId strategyId, UserAccount userAccount, bool hasPermission,CancellationToken cancellationToken = default)
    {
        // 如果拥有相关权限则不用判断是否是用户创建的策略
        var spec = hasPermission ? new GetStrategySpecification(strategyId,UserAccount.Null) : new GetStrategySpecification(strategyId, userAccount);
         
        // The repository's Maybe is returned unchanged, and no further check happens here, so any
        // ownership rule lives entirely in GetStrategySpecification.
        return await _unitOfWork.StrategyRepository.FirstOrDefaultAsync(spec,cancellationToken);
    }
}
