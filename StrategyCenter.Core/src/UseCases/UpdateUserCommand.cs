/*
 * Partially updates a user. Each nullable command member left null keeps the user's current value.
 * Only the account is validated: the user is loaded, the role is optionally changed, and the
 * remaining fields are applied through chained setters. Update then queues the change and
 * CommitAsync writes it. An unknown role name is skipped rather than reported.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases;

/// <summary>
/// Account is required and identifies the user, while null in any other member means the field
/// stays unchanged.
/// </summary>
public sealed record UpdateUserCommand(
    string Account,
    List<int>? ReadableStrategies,
    string? Name,
    bool? EnableLogin,
    bool? EnableUpload,
    string? Role)
    : ICommand<Result<UserEntity>>;

internal sealed class UpdateUserCommandHandler : ICommandHandler<UpdateUserCommand, Result<UserEntity>>
{
    #region field(s)

    private IUnitOfWork _unitOfWork;

    #endregion

    #region constructor(s)

    /// <summary>
    /// 透過相依性注入建構 <see cref="UpdateUserCommandHandler"/> 實例。
    /// </summary>
    public UpdateUserCommandHandler(IUnitOfWork _unitOfWork)
    {
        this._unitOfWork = _unitOfWork;
    }

    #endregion

    [AllowAnonymous]
    public async Task<Result<UserEntity>> Handle(
        UpdateUserCommand command,
        CancellationToken cancellationToken)
    {
        // 驗證帳號
        var userAccountErrorOr = UserAccount.From(command.Account);
        if (userAccountErrorOr.HasError)
            return userAccountErrorOr.Errors.First().ToResult<UserEntity>();

        // 取得使用者資訊
        var maybeUser = await _unitOfWork
            .UserRepository
            .GetByIdAsync(userAccountErrorOr.Value, cancellationToken);

        // 判斷使用者資訊是否存在
        if (maybeUser.IsNull)
            return DomainErrors.User
                .NotFoundAccount(userAccountErrorOr.Value)
                .ToResult<UserEntity>();

        // The chained setter results are not kept, so Update and the returned result both use this
        // same instance.
        var user = maybeUser.Value;

        #region 更新使用者角色

        // A null, empty or whitespace Role leaves the role untouched.
        if (string.IsNullOrWhiteSpace(command.Role) == false)
        {
            // 判斷角色類型是否存在
            var maybeRoleType = Enumeration<RoleType, int>.FromName(command.Role, ignoreCase: true);
            // The name is matched ignoring case; a name that matches no RoleType gives no value
            // and is ignored without an error.
            if (maybeRoleType.HasValue)
                user.SetRole(maybeRoleType.Value);
        }

        #endregion

        // 更新使用者基本資訊
        user.SetName(command.Name ?? user.Name)
            .SetEnableUpload(command.EnableUpload ?? user.EnableUpload)
            .SetEnableLogin(command.EnableLogin ?? user.EnableLogin)
            .SetReadableStrategies(command.ReadableStrategies?? user.ReadableStrategies.ToList());

        // 寫入資料隊列
        _unitOfWork.UserRepository.Update(user);

        // 寫入至儲存空間
        await _unitOfWork.CommitAsync(cancellationToken);

        // Returned after the commit, with every applied change; a null ReadableStrategies was
        // replaced by a ToList copy of the current list.
        return user.ToResult();
    }
}
