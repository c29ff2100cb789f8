/*
 * Wraps a long as an internal order id; Null is a null reference for orders not yet assigned one,
 * and Unknown wraps -1.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain {
    public sealed class InternalOrderId : SingleValueObject<long> {
        private InternalOrderId(long value) : base(value) {

        }

        public static readonly InternalOrderId Null = null!;
        public static readonly InternalOrderId Unknown = new(-1);

        public static InternalOrderId From(long value) => new(value);
    }
}
