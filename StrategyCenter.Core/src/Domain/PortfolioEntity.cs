/*
 * Records a strategy's profit and loss snapshot at one point in time: unrealized, realized and net
 * totals plus their daily counterparts. The id is derived from the strategy id and the snapshot
 * datetime, so a strategy has one snapshot per distinct datetime. One Create overload takes every
 * figure and the other starts all six at zero. The two With methods then overwrite the daily
 * realized or unrealized figure on the same instance.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain {
    public sealed class PortfolioEntity : Entity<PortfolioId> {
        private PortfolioEntity(StrategyId strategyId,
                                DateTime datetime,
                                decimal unrealizedPnl,
                                decimal realizedPnl,
                                decimal netPnl,
                                decimal dailyUnrealizedPnl,
                                decimal dailyRealizedPnl,
                                decimal dailyNetPnl) : base (PortfolioId.From (strategyId, datetime)) {
            StrategyId = strategyId;
            Datetime = datetime;
            UnrealizedPnl = unrealizedPnl;
            RealizedPnl = realizedPnl;
            NetPnl = netPnl;
            DailyUnrealizedPnl = dailyUnrealizedPnl;
            DailyRealizedPnl = dailyRealizedPnl;
            DailyNetPnl = dailyNetPnl;
        }

        public StrategyId StrategyId { get; private set; }
        public DateTime Datetime { get; private set; }
        public decimal UnrealizedPnl { get; private set; }
        public decimal RealizedPnl { get; private set; }
        public decimal NetPnl { get; private set; }
        public decimal DailyUnrealizedPnl { get; private set; }
        public decimal DailyRealizedPnl { get; private set; }
        public decimal DailyNetPnl { get; private set; }

        /// <summary>
        /// Link to the owning strategy, set only through an object initializer, and neither Create
        /// overload fills it.
        /// </summary>
        public StrategyEntity Strategy { get; init; }

        public static PortfolioEntity Create(StrategyId strategyId,
                                             DateTime datetime,
                                             decimal unrealizedPnl,
                                             decimal realizedPnl,
                                             decimal netPnl,
                                             decimal dailyUnrealizedPnl,
                                             decimal dailyRealizedPnl,
                                             decimal dailyNetPnl) {
            return new PortfolioEntity(strategyId,
                                       datetime,
                                       unrealizedPnl,
                                       realizedPnl,
                                       netPnl,
                                       dailyUnrealizedPnl,
                                       dailyRealizedPnl,
                                       dailyNetPnl);
        }

        /// <summary>
        /// Starts an empty snapshot with all six figures at 0 for the given strategy and time.
        /// </summary>
        public static PortfolioEntity Create(StrategyId strategyId, DateTime datetime) {
            return new PortfolioEntity(strategyId,
                                       datetime,
                                       0,
                                       0,
                                       0,
                                       0,
                                       0,
                                       0);
        }

        /// <summary>
        /// Mutates this instance and returns it rather than making a copy. Only DailyRealizedPnl
        /// changes, so DailyNetPnl and the totals keep their previous values.
        /// </summary>
        public PortfolioEntity WithDailyRealizedPnl(decimal dailyRealizedPnl) {
            DailyRealizedPnl = dailyRealizedPnl;
            return this;
        }

        /// <summary>
        /// Makes the same in-place update for DailyUnrealizedPnl, and the net figures are not
        /// recalculated here either.
        /// </summary>
        public PortfolioEntity WithDailyUnrealizedPnl(decimal dailyUnrealizedPnl) {
            DailyUnrealizedPnl = dailyUnrealizedPnl;
            return this;
        }
    }
}
