/*
 * Request to tag a strategy, carrying the acting account and its write-permission flag.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases.Strategies.CreateTag;

public sealed record CreateTagCommand(int StrategyId, string TagName, string Account, bool HasWritePermission) : ICommand<Result<StrategyTagEntity>>;
