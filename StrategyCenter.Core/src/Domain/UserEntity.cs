/*
 * Holds a login account: its account id, hashed password, display name, role, readable strategy
 * ids, and login and upload switches. Create and SetPassword both run the given password through
 * UserPassword.Hash and pass its errors back unchanged, so every Password stored here comes out of
 * Hash. The other setters change one field and return the same instance.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain;

public sealed class UserEntity : Entity<UserAccount>
{
    private UserEntity(UserAccount id, UserPassword password, string name, RoleType role,
        IReadOnlyList<int> readableStrategies, bool enableLogin, bool enableUpload) : base(id)
    {
        Password = password;
        Name = name;
        Role = role;
        ReadableStrategies = readableStrategies;
        EnableLogin = enableLogin;
        EnableUpload = enableUpload;
    }

    /// <summary>
    /// The entity's id is the UserAccount itself; Account exposes its string value.
    /// </summary>
    public string Account => Id.Value;
    public UserPassword Password { get; private set; }
    public string Name { get; private set; }
    public RoleType Role { get; private set; }

    /// <summary>
    /// Holds plain ints rather than StrategyId values; Create starts it empty, and
    /// SetReadableStrategies stores the caller's list without copying it.
    /// </summary>
    public IReadOnlyList<int> ReadableStrategies { get; private set; }
    public bool EnableLogin { get; private set; }
    public bool EnableUpload { get; private set; }

    public IReadOnlyList<StrategyEntity> Strategies { get; init; } = new List<StrategyEntity>();

    public static ErrorOr<UserEntity> Create(UserAccount userAccount, UserPassword userPassword, string name,
        RoleType role, bool enableLogin = true, bool enableUpload = true)
    {
        // A password that fails the strength rules, is already hashed, or throws while hashing
        // yields errors here, and in that case no entity is built.
        var passwordResult = userPassword.Hash();
        if (passwordResult.HasError)
        {
            return passwordResult.Errors.ToErrorOr<UserEntity>();
        }

        return new UserEntity(userAccount, passwordResult.Value, name, role, [], enableLogin, enableUpload).ToErrorOr();
    }

    public ErrorOr<UserEntity> SetPassword(UserPassword newPassword)
    {
        var passwordResult = newPassword.Hash();
        if (passwordResult.HasError)
        {
            return passwordResult.Errors.ToErrorOr<UserEntity>();
        }

        // Password is replaced only after hashing succeeds; on an error the old hash stays in
        // place.
        Password = passwordResult.Value;
        return this.ToErrorOr();
    }

    public UserEntity SetName(string name)
    {
        Name = name;
        return this;
    }

    public UserEntity SetEnableUpload(bool enableUpload)
    {
        EnableUpload = enableUpload;
        return this;
    }

    public UserEntity SetEnableLogin(bool enableLogin)
    {
        EnableLogin = enableLogin;
        return this;
    }

    public UserEntity SetRole(RoleType role)
    {
        Role = role;
        return this;
    }

    public UserEntity SetReadableStrategies(List<int> readableStrategies)
    {
        ReadableStrategies = readableStrategies;
        return this;
    }
}
