/*
 * Wraps a signed integer position as a value object compared by its value, so Position.From(3)
 * equals another Position.From(3).
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain {
    public sealed class Position : ValueObject {
        private Position(int value) {
            Value = value;
        }

        public int Value { get; init; }

        public static Position From(int value) {
            return new Position(value);
        }

        protected override IEnumerable<object> GetAtomicValues() {
            yield return Value;
        }
    }
}
