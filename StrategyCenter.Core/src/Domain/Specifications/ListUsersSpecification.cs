/*
 * Builds a no-tracking query over all users.
 */
using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Builders;

namespace StrategyCenter.Core.Domain.Specifications;

/// <summary>
/// 列出使用者資訊
/// </summary>
public sealed class ListUsersSpecification : Specification<UserEntity>
{
    /// <summary>
    /// 列出使用者資訊
    /// </summary>
    public ListUsersSpecification()
    {
        // Users are grouped by role first, then ordered by id within each role.
        Query.OrderBy(u => u.Role)
            .ThenBy(u => u.Id)
            .AsNoTracking();
    }
}
