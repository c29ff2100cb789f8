/*
 * Restricts MediatR's IRequestHandler to IQuery types and redeclares Handle with new, using a
 * query parameter name.
 */
using MediatR;

namespace StrategyCenter.Core.UseCases.Common;

public interface IQueryHandler<TQuery, TResult> : IRequestHandler<TQuery, TResult>
	where TQuery : IQuery<TResult>
{
	new Task<TResult> Handle(TQuery query, CancellationToken cancellationToken);
}
