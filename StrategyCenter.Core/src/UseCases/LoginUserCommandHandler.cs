/*
 * Authenticates a login and issues a JWT. The account and plain-text password are first validated
 * into domain values, then the user is loaded through the unit of work's repository. The user must
 * exist, must have login enabled, and must have a matching password, checked in that order. The
 * first failing check returns its domain error as a failed Result. Nothing is written or
 * committed.
 */
using SeldeVia.SharedKernel.Monads;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases;

/// <summary>
/// Handles LoginUserCommand and returns either a JwtToken or a failed result carrying a single
/// domain error.
/// </summary>
internal sealed class LoginUserCommandHandler : ICommandHandler<LoginUserCommand, Result<JwtToken>>
{
    #region field(s)

    private IUnitOfWork _unitOfWork;

    /// <summary>
    /// Called only after every check passes, with a fixed second argument of 525600 that does not
    /// depend on the command.
    /// </summary>
    private IJwtProvider _jwtProvider;

    #endregion

    #region constructor(s)

    /// <summary>
    /// 透過相依性注入建構 <see cref="LoginUserCommandHandler"/> 實例。
    /// </summary>
    public LoginUserCommandHandler(
        IUnitOfWork _unitOfWork,
        IJwtProvider _jwtProvider)
    {
        this._unitOfWork = _unitOfWork;
        this._jwtProvider = _jwtProvider;
    }

    #endregion

    [AllowAnonymous]
    public async Task<Result<JwtToken>> Handle(
        LoginUserCommand command,
        CancellationToken cancellationToken)
    {
        #region 驗證參數

        // 驗證帳號
        var userAccount = UserAccount.From(command.Account);
        // Returns at the first invalid input, so the password is validated only when the account
        // is valid, and only the first error is surfaced.
        if (userAccount.HasError)
            return userAccount.Errors.First().ToResult<JwtToken>();

        // 驗證密碼
        var password = UserPassword.PlainText(command.Password);
        if (password.HasError)
            return password.Errors.First().ToResult<JwtToken>();

        #endregion

        #region 驗證使用者資訊

        // 取得指定的使用者資訊
        var maybeUser = await _unitOfWork
            .UserRepository
            .GetByIdAsync(userAccount.Value, cancellationToken);

        // 判斷使用者是否存在
        if (maybeUser.IsNull)
            return DomainErrors.User
                .NotFoundAccount(userAccount.Value)
                .ToResult<JwtToken>();

        // 判斷使用者是否允許登入
        if (maybeUser.Value.EnableLogin == false)
            return DomainErrors.User
               .LoginDisable(userAccount.Value)
               .ToResult<JwtToken>();

        // 比對使用者密碼
        if (password.Value.Verify(maybeUser.Value.Password) == false)
            return DomainErrors.User
               .IncorrectPassword()
               .ToResult<JwtToken>();

        #endregion

        #region 產生 JWT Token

        // 產生 JWT Token
        var jwtToken = _jwtProvider.GenerateToken(maybeUser.Value, 525600L);

        // 回應 JWT Token
        return jwtToken.ToResult();

        #endregion
    }
}
