/*
 * Immutable command record with two strategy ids, a symbol and a datetime; its handler returns
 * Result<bool>.
 */
using SeldeVia.SharedKernel.Monads;
using MediatR;

namespace StrategyCenter.Core.UseCases.InternalOrders.RestoreBetamatrix;

public sealed record RestoreBetamatrixOrdersCommand(
    int StrategyId,
    int BetamatrixStrategyId,
    string Symbol,
    DateTime OnlineDatetime) : ICommand<Result<bool>>;
