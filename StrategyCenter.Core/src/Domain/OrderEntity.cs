/*
 * Represents an order a strategy sends out, with symbol, price, quantity, side, position type,
 * order type, time in force and status. Create is the factory: it leaves the id as OrderId.Null,
 * stamps the creation time with DateTimeWrapper.Now and starts the status at Pending. Afterwards
 * the symbol, status, price and quantity can be overwritten in place through setters that return
 * the same instance for chaining.
 */
using SeldeVia.SharedKernel;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Shared;
using System.Text.Json.Serialization;

namespace StrategyCenter.Core.Domain {
    public sealed class OrderEntity : Entity<OrderId> {
        private OrderEntity(OrderId id,
                            StrategyId strategyId,
                            Symbol symbol,
                            decimal price,
                            DateTime createdDatetime,
                            int qty,
                            OrderBs bs,
                            PositionType positionType,
                            OrderStatus status,
                            OrderType orderType,
                            TimeInForce timeInForce)
            : base(id) {
            StrategyId = strategyId;
            Symbol = symbol;
            Price = price;
            CreatedDatetime = createdDatetime;
            Qty = qty;
            Bs = bs;
            Status = status;
            OrderType = orderType;
            TimeInForce = timeInForce;
            PositionType = positionType;
        }

        public StrategyId StrategyId { get; private set; }
        public Symbol Symbol { get; private set; }
        public decimal Price { get; private set; }
        public DateTime CreatedDatetime { get; private set; }
        public DateTime? DealedDatetime { get; private set; }
        public int Qty { get; private set; }
        public OrderBs Bs { get; private set; }
        public PositionType PositionType { get; private set; }
        public OrderStatus Status { get; private set; }
        public OrderType OrderType { get; private set; }
        public TimeInForce TimeInForce { get; private set; }

        /// <summary>
        /// Navigation link to the owning strategy, set only at initialization and left out of
        /// System.Text.Json output.
        /// </summary>
        [JsonIgnore]
        public StrategyEntity Strategy { get; init; }

        /// <summary>
        /// Lets the symbol change after creation, but the time in force that Create chose from the
        /// earlier symbol is not re-evaluated.
        /// </summary>
        public OrderEntity SetSymbol(Symbol symbol) {
            Symbol = symbol;
            return this;
        }

        /// <summary>
        /// Changes only the status, and no timestamp moves with it.
        /// </summary>
        public OrderEntity SetOrderStatus(OrderStatus status) {
            Status = status;
            return this;
        }

        public OrderEntity SetPrice(decimal price) {
            Price = price;
            return this;
        }

        /// <summary>
        /// Has no sign or zero check on qty, unlike CreateSimulatedOrder on internal orders, which
        /// takes the absolute value.
        /// </summary>
        public OrderEntity SetQty(int qty) {
            Qty = qty;
            return this;
        }


        public static OrderEntity Create(StrategyId strategyId,
                                         Symbol symbol,
                                         decimal price,
                                         int qty,
                                         OrderBs bs,
                                         PositionType positionType,
                                         OrderType orderType,
                                         TimeInForce timeInForce) {
            // Orders whose symbol maps to the combination-options product type always get
            // ImmediateOrCancel, whatever time in force the caller passed, while every other
            // product keeps the caller's value.
            if (ProductType.FromSymbol(symbol) == ProductType.CombinationOptions) {
                timeInForce = TimeInForce.ImmediateOrCancel;
            }

            return new OrderEntity(OrderId.Null,
                                   strategyId,
                                   symbol,
                                   price,
                                   DateTimeWrapper.Now,
                                   qty,
                                   bs,
                                   positionType,
                                   OrderStatus.Pending,
                                   orderType,
                                   timeInForce);
        }

    }
}
