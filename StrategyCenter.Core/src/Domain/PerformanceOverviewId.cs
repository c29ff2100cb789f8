/*
 * Composite key of a strategy id and an overview period; equality compares these two values in
 * order through GetAtomicValues, so the same strategy and period always give equal ids.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain {
    public sealed class PerformanceOverviewId : ValueObject {
        public PerformanceOverviewId(StrategyId strategyId, OverviewPeriod period) {
            StrategyId = strategyId;
            Period = period;
        }

        public StrategyId StrategyId { get; init; }
        public OverviewPeriod Period { get; init; }

        public static PerformanceOverviewId From(StrategyId strategyId, OverviewPeriod period) {
            return new PerformanceOverviewId(strategyId, period);
        }

        protected override IEnumerable<object> GetAtomicValues() {
            yield return StrategyId;
            yield return Period;
        }
    }
}
