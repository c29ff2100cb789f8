using MediatR;

namespace StrategyCenter.Core.UseCases;

/// <summary>
/// A request that changes state; sent through MediatR to its ICommandHandler.
/// </summary>
public interface ICommand<out TResult> : IRequest<TResult>
{
}
