/*
 * Lists users through a repository specification that is chosen from the query's role filter.
 */
using Microsoft.AspNetCore.Authorization;

using SeldeVia.SharedKernel.Monads;

using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Specifications;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases;

internal sealed class ListUsersQueryHandler(
    IUnitOfWork _unitOfWork) : IQueryHandler<ListUsersQuery, Result<IEnumerable<UserEntity>>>
{
    [AllowAnonymous]
    public async Task<Result<IEnumerable<UserEntity>>> Handle(ListUsersQuery query, CancellationToken cancellationToken)
    {
        // A null role means no filter, so every user is listed with ListUsersSpecification.
        if (query.Role == null)
        {
            return (await _unitOfWork.UserRepository.ListAsync(new ListUsersSpecification(), cancellationToken)).ToResult<IEnumerable<UserEntity>>();
        }

        var roleMaybe = Enumeration<RoleType, int>.FromName(query.Role);
        // A role name that matches no RoleType is an error rather than an empty list, so a wrong
        // filter is reported instead of looking like a role with no users.
        if (roleMaybe.IsNull)
        {
            return DomainErrors.User.InvalidRoleType().ToResult<IEnumerable<UserEntity>>();
        }
        return (await _unitOfWork.UserRepository.ListAsync(new ListUsersByRoleSpecification(roleMaybe.Value), cancellationToken)).ToResult<IEnumerable<UserEntity>>();
    }
}
