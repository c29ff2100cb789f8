/*
 * Overwrites a user's password without asking for the old one. The account and new password are
 * validated, the user is loaded, and SetPassword is applied. The changed entity is queued with the
 * repository's Update and then written by CommitAsync. Any failure returns the first error as a
 * failed Result, and nothing is written.
 */
using SeldeVia.SharedKernel.Monads;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases;

/// <summary>
/// Both strings are validated by the handler before the user is looked up.
/// </summary>
public sealed record UpdatePasswordCommand(
    string Account,
    string NewPassword)
    : ICommand<Result<UserEntity>>;

internal sealed class UpdatePasswordCommandHandler : ICommandHandler<UpdatePasswordCommand, Result<UserEntity>>
{
    #region field(s)

    private IUnitOfWork _unitOfWork;

    #endregion

    #region constructor(s)

    /// <summary>
    /// 透過相依性注入建構 <see cref="UpdatePasswordCommandHandler"/> 實例。
    /// </summary>
    public UpdatePasswordCommandHandler(IUnitOfWork _unitOfWork)
    {
        this._unitOfWork = _unitOfWork;
    }

    #endregion

    [AllowAnonymous]
    public async Task<Result<UserEntity>> Handle(
        UpdatePasswordCommand command,
        CancellationToken cancellationToken)
    {
        // 驗證帳號
        var userAccount = UserAccount.From(command.Account);
        if (userAccount.HasError)
            return userAccount.Errors.First().ToResult<UserEntity>();

        // 驗證新密碼
        var newPassword = UserPassword.PlainText(command.NewPassword);
        if (newPassword.HasError)
            return newPassword.Errors.First().ToResult<UserEntity>();

        // 取得指定的使用者資訊
        var maybeUser = await _unitOfWork
            .UserRepository
            .GetByIdAsync(userAccount.Value, cancellationToken);

        // 判斷使用者是否存在
        if (maybeUser.IsNull)    
            return DomainErrors.User
                .NotFoundAccount(userAccount.Value)
                .ToResult<UserEntity>();

        // 更新使用者密碼
        var user = maybeUser.Value.SetPassword(newPassword.Value);
        // SetPassword can itself reject the password; in that case Update and CommitAsync are
        // skipped.
        if (user.HasError)
            return user.Errors.First().ToResult<UserEntity>();

        // 寫入資料隊列
        _unitOfWork.UserRepository.Update(user.Value);

        // 寫入至儲存空間
        await _unitOfWork.CommitAsync(cancellationToken);

        // Returned only after the commit has completed.
        return user.Value.ToResult();
    }
}
