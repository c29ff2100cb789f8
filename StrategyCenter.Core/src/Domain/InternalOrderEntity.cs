/*
 * Represents an order a strategy places internally, with price, quantity, side, position type,
 * order type, time in force and a status. Create builds a live Pending order and registers an
 * InternalOrderCreatedEvent on it, leaving the id as InternalOrderId.Null and the deal time empty.
 * CreateSimulatedOrder builds an already-completed Simulated order and registers no event. After
 * creation only the status and the deal time change, through SetOrderStatus and SetDealedDatetime,
 * and the two are independent: setting one does not set the other.
 */
using SeldeVia.SharedKernel;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Entities.InternalOrders.Events;
using StrategyCenter.Core.Domain.Shared;
using System.Text.Json.Serialization;

namespace StrategyCenter.Core.Domain {
    public sealed class InternalOrderEntity : Entity<InternalOrderId> {
        /// <summary>
        /// The initializer runs first, but the constructor always assigns CreatedDatetime again
        /// from its argument, so the stored value is the one the factory passes.
        /// </summary>
        public DateTime CreatedDatetime { get; private set; } = DateTimeWrapper.Now;

        private InternalOrderEntity(InternalOrderId id,
                                    StrategyId strategyId,
                                    Symbol symbol,
                                    decimal price,
                                    DateTime createdDatetime,
                                    DateTime? dealedDatetime,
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
            DealedDatetime = dealedDatetime;
            Qty = qty;
            Bs = bs;
            OrderType = orderType;
            Status = status;
            TimeInForce = timeInForce;
            PositionType = positionType;
        }

        public StrategyId StrategyId { get; private set; }
        public Symbol Symbol { get; private set; }
        public decimal Price { get; private set; }
        public DateTime? DealedDatetime { get; private set; }
        public int Qty { get; private set; }
        public OrderBs Bs { get; private set; }
        public PositionType PositionType { get; private set; }
        public OrderStatus Status { get; private set; }
        public OrderType OrderType { get; private set; }
        public TimeInForce TimeInForce { get; private set; }

        [JsonIgnore]
        public StrategyEntity Strategy { get; init; }

        public InternalOrderEntity SetOrderStatus(OrderStatus status) {
            Status = status;
            return this;
        }

        /// <summary>
        /// Stamps DealedDatetime with DateTimeWrapper.Now at the moment of the call, and calling it
        /// again overwrites the earlier value.
        /// </summary>
        public InternalOrderEntity SetDealedDatetime() {
            DealedDatetime = DateTimeWrapper.Now;
            return this;
        }

        public static InternalOrderEntity Create(StrategyId strategyId,
                                                 Symbol symbol,
                                                 decimal price,
                                                 int qty,
                                                 OrderBs bs,
                                                 PositionType positionType,
                                                 OrderType orderType,
                                                 TimeInForce timeInForce) {
            var entity = new InternalOrderEntity(InternalOrderId.Null,
                                                 strategyId,
                                                 symbol,
                                                 price,
                                                 DateTimeWrapper.Now,
                                                 DateTimeWrapper.Null,
                                                 qty,
                                                 bs,
                                                 positionType,
                                                 OrderStatus.Pending,
                                                 orderType,
                                                 timeInForce);
            // The event is registered after construction so it carries the fully built entity,
            // which still holds a Null id when the event is recorded.
            entity.RegisterDomainEvent(new InternalOrderCreatedEvent(entity));
            return entity;
        }

        /// <summary>
        /// Quantity is stored as its absolute value, so qty -3 becomes 3. The created and dealed
        /// times are both set to the given datetime. The order is recorded as Done, Simulated and
        /// RestOfDay with PositionType.Auto, and no domain event is registered.
        /// </summary>
        public static InternalOrderEntity CreateSimulatedOrder(StrategyId strategyId, Symbol symbol, decimal price, int qty, OrderBs bs, DateTime datetime) {
            return new InternalOrderEntity(InternalOrderId.Null,
                                           strategyId,
                                           symbol,
                                           price,
                                           datetime,
                                           datetime,
                                           Math.Abs(qty),
                                           bs,
                                           PositionType.Auto,
                                           OrderStatus.Done,
                                           OrderType.Simulated,
                                           TimeInForce.RestOfDay);
        }
    }
}
