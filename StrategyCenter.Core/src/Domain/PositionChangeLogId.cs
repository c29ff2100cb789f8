/*
 * Wraps a Guid as a position change log id: New draws a random Guid, From rebuilds one from a
 * stored value, and Default wraps Guid.Empty.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain {
    public sealed class PositionChangeLogId : SingleValueObject<Guid> {
        private PositionChangeLogId(Guid value) : base(value) {

        }

        public static PositionChangeLogId New() {
            return new PositionChangeLogId(Guid.NewGuid());
        }

        public static PositionChangeLogId Default() {
            return new PositionChangeLogId(Guid.Empty);
        }

        public static PositionChangeLogId From(Guid value) {
            return new PositionChangeLogId(value);
        }
    }
}
