/*
 * Stores one strategy's trading performance summary for one overview period: win rate, profit and
 * loss figures, drawdowns, trade counts, streaks, profit factor and return on investment. The
 * identity is built from the strategy id and the period, so there is one overview per pair.
 * FromTradeStatistics is the only way to build one, and it copies every figure from a
 * TradeStatistics value. Two derived properties, RiskRewardRatio and Recommended, are computed on
 * read rather than stored.
 */
using SeldeVia.SharedKernel;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain {
    public sealed class PerformanceOverviewEntity : Entity<PerformanceOverviewId> {
        /// <summary>
        /// The id is not passed in but derived from strategyId and period through
        /// PerformanceOverviewId.From.
        /// </summary>
        private PerformanceOverviewEntity(StrategyId strategyId,
                                          OverviewPeriod period,
                                          decimal winRate,
                                          decimal totalPnl,
                                          decimal avgPnl,
                                          decimal avgWin,
                                          decimal avgLoss,
                                          decimal maxTotalProfit,
                                          DateTime? maxTotalProfitDatetime,
                                          decimal maxTotalLoss,
                                          DateTime? maxTotalLossDatetime,
                                          decimal maxDrawdown,
                                          decimal drawdown,
                                          int numOfTrades,
                                          int numOfWinTrades,
                                          int numOfLossTrades,
                                          int maxConsecutiveWinTrades,
                                          int maxConsecutiveLossTrades,
                                          decimal profitFactor,
                                          decimal returnOnInvestment,
                                          decimal maxDrawdownRatio,
                                          decimal maxSingleTradeProfit,
                                          decimal maxSingleTradeLoss)
            : base(PerformanceOverviewId.From(strategyId, period)) {
            StrategyId = strategyId;
            Period = period;
            WinRate = winRate;
            TotalPnl = totalPnl;
            AvgPnl = avgPnl;
            AvgWin = avgWin;
            AvgLoss = avgLoss;
            MaxTotalProfit = maxTotalProfit;
            MaxTotalProfitDatetime = maxTotalProfitDatetime;
            MaxTotalLoss = maxTotalLoss;
            MaxTotalLossDatetime = maxTotalLossDatetime;
            MaxDrawdown = maxDrawdown;
            Drawdown = drawdown;
            NumOfTrades = numOfTrades;
            NumOfWinTrades = numOfWinTrades;
            NumOfLossTrades = numOfLossTrades;
            MaxConsecutiveWinTrades = maxConsecutiveWinTrades;
            MaxConsecutiveLossTrades = maxConsecutiveLossTrades;
            ProfitFactor = profitFactor;
            ReturnOnInvestment = returnOnInvestment;
            MaxDrawdownRatio = maxDrawdownRatio;
            MaxSingleTradeProfit = maxSingleTradeProfit;
            MaxSingleTradeLoss = maxSingleTradeLoss;
        }

        public StrategyId StrategyId { get; private set; }
        public OverviewPeriod Period { get; private set; }
        /// <summary>
        /// All figures are kept as given, and nothing here checks that win and loss counts add up
        /// to NumOfTrades or that ratios fall in a range.
        /// </summary>
        public decimal WinRate { get; private set; }
        public decimal TotalPnl { get; private set; }
        public decimal AvgPnl { get; private set; }
        public decimal AvgWin { get; private set; }
        public decimal AvgLoss { get; private set; }
        public decimal MaxTotalProfit { get; private set; }
        public DateTime? MaxTotalProfitDatetime { get; private set; }
        public decimal MaxTotalLoss { get; private set; }
        public DateTime? MaxTotalLossDatetime { get; private set; }
        public decimal MaxDrawdown { get; private set; }
        public decimal MaxDrawdownRatio { get; private set; }
        public decimal Drawdown { get; private set; }
        public int NumOfTrades { get; private set; }
        public int NumOfWinTrades { get; private set; }
        public int NumOfLossTrades { get; private set; }
        public int MaxConsecutiveWinTrades { get; private set; }
        public int MaxConsecutiveLossTrades { get; private set; }
        public decimal ReturnOnInvestment { get; private set; }
        public decimal ProfitFactor { get; private set; }
        public decimal MaxSingleTradeProfit { get; private set; }
        public decimal MaxSingleTradeLoss { get; private set; }
        /// <summary>
        /// Divides average win by average loss, rounds to three decimals and takes the absolute
        /// value. AvgWin 100 with AvgLoss -30 gives -3.3333…, which rounds to -3.333 and is
        /// reported as 3.333. When AvgLoss is zero the ratio is 0 rather than a division error.
        /// Math.Round on decimal uses banker's rounding by default, so an exact midpoint goes to
        /// the even digit.
        /// </summary>
        public decimal RiskRewardRatio => AvgLoss != default ? Math.Abs(Math.Round(AvgWin / AvgLoss, 3)) : 0;
        public bool Recommended {
            get {
                // For the Evtavik organization, an overview is recommended only when its return on
                // investment is above 0.5. Any other organization uses the strategy's own flag, so
                // Strategy must be loaded or this property throws.
                if (ConfigurationHelper.OrganizationEquals(Organization.Evtavik.Name)) {
                    return ReturnOnInvestment > 0.5m;
                }
                return Strategy.Recommended;
            }
        }

        /// <summary>
        /// Recommended reads this for any organization other than the one it checks by name. It is
        /// init-only and not filled by FromTradeStatistics, so whoever loads the entity must set
        /// it.
        /// </summary>
        public StrategyEntity Strategy { get; init; }

        /// <summary>
        /// Arguments are matched to constructor parameters by position, and the parameter order
        /// differs from the property order. MaxDrawdown comes before Drawdown, ProfitFactor before
        /// ReturnOnInvestment, and MaxDrawdownRatio near the end. Any added field must be inserted
        /// at the same place in both lists, or values shift into the wrong properties.
        /// </summary>
        public static PerformanceOverviewEntity FromTradeStatistics(StrategyId strategyId, OverviewPeriod period, TradeStatistics tradeStatistics) {
            return new PerformanceOverviewEntity(strategyId,
                                                 period,
                                                 tradeStatistics.WinRate,
                                                 tradeStatistics.TotalPnl,
                                                 tradeStatistics.AvgPnl,
                                                 tradeStatistics.AvgWin,
                                                 tradeStatistics.AvgLoss,
                                                 tradeStatistics.MaxTotalProfit,
                                                 tradeStatistics.MaxTotalProfitDatetime,
                                                 tradeStatistics.MaxTotalLoss,
                                                 tradeStatistics.MaxTotalLossDatetime,
                                                 tradeStatistics.MaxDrawdown,
                                                 tradeStatistics.Drawdown,
                                                 tradeStatistics.NumOfTrades,
                                                 tradeStatistics.NumOfWinTrades,
                                                 tradeStatistics.NumOfLossTrades,
                                                 tradeStatistics.MaxConsecutiveWinTrades,
                                                 tradeStatistics.MaxConsecutiveLossTrades,
                                                 tradeStatistics.ProfitFactor,
                                                 tradeStatistics.ReturnOnInvestment,
                                                 tradeStatistics.MaxDrawdownRatio,
                                                 tradeStatistics.MaxSingleTradeProfit,
                                                 tradeStatistics.MaxSingleTradeLoss);
        }
    }
}
