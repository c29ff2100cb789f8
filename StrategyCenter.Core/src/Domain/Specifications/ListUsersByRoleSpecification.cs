/*
 * Builds a no-tracking query for the users that hold a given role.
 */
using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;

namespace StrategyCenter.Core.Domain.Specifications;

/// <summary>
/// 列出指定角色的使用者資訊
/// </summary>
public sealed class ListUsersByRoleSpecification : Specification<UserEntity>
{
    /// <summary>
    /// 列出指定角色的使用者資訊
    /// </summary>
    /// <param name="role"></param>
    public ListUsersByRoleSpecification(RoleType role)
    {
        // Ordering by Id gives a fixed, repeatable list order.
        Query.Where(u => u.Role == role)
            .OrderBy(u => u.Id)
            .AsNoTracking();
    }
}
