/*
 * Wraps a long order id; Null is a null reference used before an id is assigned.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain {
    public sealed class OrderId : SingleValueObject<long> {
        private OrderId(long value) : base(value) {

        }

        public static readonly OrderId Null = null!;

        public static OrderId From(long value) => new(value);
    }
}
