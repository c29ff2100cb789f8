/*
 * Lists every distinct tag name found across strategy tags, reading them through the unit of
 * work's tag repository.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.StrategyTags.List
{
    public sealed record ListTagsQuery() : IQuery<Result<List<TagName>>>;

    internal sealed class ListTagsQueryHandler : IQueryHandler<ListTagsQuery, Result<List<TagName>>>
    {
        private IUnitOfWork _unitOfWork;
        public ListTagsQueryHandler(IUnitOfWork _unitOfWork)
        {
            this._unitOfWork = _unitOfWork;
        }

        [AllowAnonymous]
        public async Task<Result<List<TagName>>> Handle(ListTagsQuery query, CancellationToken cancellationToken)
        {
            // Distinct is applied in the query before ToListAsync, so each name appears once even
            // when many tags share it. With no tags, the result is an empty list, not an error.
            return (await _unitOfWork.StrategyTagRepository.GetQueryable()
             .Select(t => t.TagName)
             .Distinct()
             .ToListAsync(cancellationToken)).ToResult();
        }
    }
}
