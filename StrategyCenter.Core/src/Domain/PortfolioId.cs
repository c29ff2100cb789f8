/*
 * Composite key of a strategy id and a datetime; equality compares both, so two snapshots of one
 * strategy share an id only when their datetimes are exactly equal, ticks included.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain {
    public sealed class PortfolioId : ValueObject {
        private PortfolioId(StrategyId strategyId, DateTime datetime) {
            StrategyId = strategyId;
            Datetime = datetime;
        }

        public StrategyId StrategyId { get; private init; }
        public DateTime Datetime { get; private set; }

        public static PortfolioId From(StrategyId strategyId, DateTime datetime) {
            return new PortfolioId(strategyId, datetime);
        }

        protected override IEnumerable<object> GetAtomicValues() {
            yield return StrategyId;
            yield return Datetime;
        }
    }
}
