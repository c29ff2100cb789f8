/*
 * Wraps a decimal slippage amount; From returns the ErrorOr form with no checks, so every decimal
 * succeeds, including zero and negatives.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.Domain {
    public sealed class SlippagePoint : SingleValueObject<decimal> {
        private SlippagePoint(decimal value) : base(value) {
        }

        public static ErrorOr<SlippagePoint> From(decimal value) {
            return new SlippagePoint(value).ToErrorOr();
        }
    }
}
