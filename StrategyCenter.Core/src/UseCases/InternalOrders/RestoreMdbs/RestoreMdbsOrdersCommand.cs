/*
 * Command carrying a strategy id, an online timestamp and orders with contract, time, net position
 * and price; it answers with Result<bool>.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.InternalOrders.RestoreMdbs;

public sealed record RestoreMdbsOrdersCommand(
    int StrategyId,
    DateTime OnlineDatetime,
    List<MdbsOrder> Orders) :
    ICommand<Result<bool>>;

public sealed record MdbsOrder(
    string Contract,
    DateTime Datetime,
    int NetPosition,
    decimal Price);
