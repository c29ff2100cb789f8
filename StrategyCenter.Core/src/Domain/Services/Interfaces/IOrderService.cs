/*
 * Declares a filter over simulated internal orders that takes a list and returns a list, dropping
 * the orders it treats as unclosed.
 */
namespace StrategyCenter.Core.Domain.Services.Interfaces;

public interface IOrderService
{
    List<UseCases.InternalOrders.CreateSimulatedInternalOrders.SimulatedInternalOrder> RemoveUnclosedOrders(List<UseCases.InternalOrders.CreateSimulatedInternalOrders.SimulatedInternalOrder> simulatedOrders);
}
