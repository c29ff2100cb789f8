/*
 * Records one change of a strategy's position in a symbol, from a previous to a current position
 * at a price and time. Each entry points back to the one before it through PreviousLogId, so the
 * entries form a chain. Create assigns a new Guid id and the current time and, by default,
 * registers a PositionChangeLogCreatedEvent. Passing registerDomainEvent as false builds the same
 * entry without the event.
 */
using SeldeVia.SharedKernel;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.PositionChangeLogs.Events;
using StrategyCenter.Core.Domain.Shared;
using System.Text.Json.Serialization;

namespace StrategyCenter.Core.Domain {
    public sealed class PositionChangeLogEntity : Entity<PositionChangeLogId> {
        /// <summary>
        /// Public, unlike the constructors of the other entities here, and takes the id and
        /// datetime from the caller, so it can rebuild an existing entry without generating a new
        /// id or time and without registering any event.
        /// </summary>
        public PositionChangeLogEntity(PositionChangeLogId id,
                                       PositionChangeLogId previousLogId,
                                       StrategyId strategyId,
                                       Symbol symbol,
                                       Position previousPosition,
                                       Position currentPosition,
                                       decimal price,
                                       DateTime datetime) : base(id) {
            PreviousLogId = previousLogId;
            StrategyId = strategyId;
            Symbol = symbol;
            PreviousPosition = previousPosition;
            CurrentPosition = currentPosition;
            Price = price;
            Datetime = datetime;
        }

        public PositionChangeLogId PreviousLogId { get; private set; }
        public StrategyId StrategyId { get; private set; }
        public Symbol Symbol { get; private set; }
        public Position PreviousPosition { get; private set; }
        public Position CurrentPosition { get; private set; }
        public decimal Price { get; private set; }
        public DateTime Datetime { get; private set; }
        /// <summary>
        /// Not set by the constructor or Create, so new entries start with false.
        /// </summary>
        public bool Archived { get; private set; }

        [JsonIgnore]
        public StrategyEntity Strategy { get; init; }

        public static PositionChangeLogEntity Create(PositionChangeLogId previousLogId,
                                                     StrategyId strategyId,
                                                     Symbol symbol,
                                                     Position previousPosition,
                                                     Position currentPosition,
                                                     decimal price,
                                                     bool registerDomainEvent = true) {
            var entity = new PositionChangeLogEntity(PositionChangeLogId.New(),
                                                     previousLogId,
                                                     strategyId,
                                                     symbol,
                                                     previousPosition,
                                                     currentPosition,
                                                     price,
                                                     DateTimeWrapper.Now);
            // When registerDomainEvent is false the entity leaves Create with no pending events,
            // so nothing reacts to it through the domain event path.
            if (registerDomainEvent) {
                entity.RegisterDomainEvent(new PositionChangeLogCreatedEvent(entity));
            }            
            return entity;
        }
    }
}
