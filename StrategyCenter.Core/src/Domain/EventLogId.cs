/*
 * Wraps a Guid as the identity of an event log record: New draws a random Guid, while From
 * rebuilds an id from a stored value.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain {
    public sealed class EventLogId : SingleValueObject<Guid> {
        private EventLogId(Guid value) : base(value) {
        }

        public static EventLogId New() {
            return new EventLogId(Guid.NewGuid());
        }

        public static EventLogId From(Guid value) {
            return new EventLogId(value);
        }
    }
}
