/*
 * Restricts MediatR's IRequestHandler to ICommand types and redeclares Handle with new, using a
 * command parameter name.
 */
using MediatR;

namespace StrategyCenter.Core.UseCases;

public interface ICommandHandler<TCommand, TResult> : IRequestHandler<TCommand, TResult>
	where TCommand : ICommand<TResult>
{
	new Task<TResult> Handle(TCommand command, CancellationToken cancellationToken);
}
