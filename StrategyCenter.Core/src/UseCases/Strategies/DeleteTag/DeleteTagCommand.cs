/*
 * Requests removal of one named tag from a strategy on behalf of an account.
 */
using SeldeVia.SharedKernel.Monads;
using MediatR;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases.Strategies.DeleteTag;

public sealed record DeleteTagCommand(int StrategyId, string TagName, string Account, bool HasWritePermission) : ICommand<Result<StrategyTagEntity>>;
