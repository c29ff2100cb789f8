/*
 * Request carrying the account, strategy id and write-permission flag, handled to yield a strategy
 * result.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases.Strategies.ClearOrders;

public sealed record ClearOrdersCommand(string Account, int StrategyId, bool HasWritePermission) : ICommand<Result<StrategyEntity>>;
