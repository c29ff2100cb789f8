using MediatR;

namespace StrategyCenter.Core.UseCases.Common;

/// <summary>
/// A request that only reads; sent through MediatR to its IQueryHandler.
/// </summary>
public interface IQuery<out TResult> : IRequest<TResult>
{
}
