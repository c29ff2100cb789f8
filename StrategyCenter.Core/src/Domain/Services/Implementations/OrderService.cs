/*
 * Trims simulated internal orders whose position is not closed, working back from the last order.
 */
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.UseCases.InternalOrders.CreateSimulatedInternalOrders;

namespace StrategyCenter.Core.Domain.Services.Implementations;

public sealed class OrderService : IOrderService
{
    /// <summary>
    /// 實現 RemoveUnclosedOrders 方法的程式碼如下：
    /// 排除贏沖的情形
    /// 排除輸沖的情形，判定方式：
    /// 取最後一筆內部單做判斷
    /// 因為其銜接在前一筆內部單後面
    /// </summary>
    public List<SimulatedInternalOrder> RemoveUnclosedOrders(List<SimulatedInternalOrder> simulatedOrders)
    {
        // Removes trailing orders one at a time until the remaining quantities sum to zero, e.g.
        // 1, -1, 1 sums to 1, so the last is dropped; the list passed in is changed.
        int qty = simulatedOrders.Sum(sim => sim.Qty);

        while (qty != 0)
        {
            qty -= simulatedOrders.Last().Qty;
            simulatedOrders.RemoveAt(simulatedOrders.Count - 1);
        }
        return simulatedOrders;
    }
}
