/*
 * Holds summary figures of a strategy's trade results and derives them from raw trades. FromTrades
 * replays the trades in order of close time, tracking the running total, its peak and trough,
 * drawdown from the peak, the largest single win and loss, and streaks. It then derives the
 * ratios, each rounded to three decimals, with a zero denominator giving 0.
 * FromPerformanceOverview copies stored figures into this shape, and the minus operator subtracts
 * two instances field by field.
 */
using System.ComponentModel.DataAnnotations;

namespace StrategyCenter.Core.Domain.Shared;

/// <summary>
/// 交易統計
/// </summary>
public sealed class TradeStatistics
{
    /// <summary>
    /// 勝率
    /// </summary>
    [Required]
    public decimal WinRate { get; set; }
    
    /// <summary>
    /// 所有交易總損益
    /// </summary>
    [Required]
    public decimal TotalPnl { get; set; }

    /// <summary>
    /// 每次交易平均損益 = 所有交易總損益 / 總交易次數
    /// </summary>
    [Required]
    public decimal AvgPnl { get; set; }

    /// <summary>
    /// 平均獲利 = 所有盈利交易總損益 / 獲利交易次數
    /// </summary>
    [Required]
    public decimal AvgWin { get; set; }

    /// <summary>
    /// 平均虧損 = 所有虧損交易總損益 / 虧損交易次數
    /// </summary>
    [Required]
    public decimal AvgLoss { get; set; }

    /// <summary>
    /// 最高點(最高獲利)
    /// </summary>
    [Required]
    public decimal MaxTotalProfit { get; set; }
    
    /// <summary>
    /// 最高點(最高獲利)時間點
    /// </summary>
    public DateTime? MaxTotalProfitDatetime { get; set; }

    /// <summary>
    /// 最低點(最大虧損)
    /// </summary>
    [Required]
    public decimal MaxTotalLoss { get; set; }
    
    /// <summary>
    /// 最低點(最大虧損)時間點
    /// </summary>
    public DateTime? MaxTotalLossDatetime { get; set; }

    /// <summary>
    /// 最大回撤
    /// </summary>
    [Required]
    public decimal MaxDrawdown { get; set; }
    
    /// <summary>
    /// 最大回撤出現時間點
    /// </summary>
    public DateTime? MaxDrawdownDatetime { get; set; }

    /// <summary>
    /// 當前回撤
    /// </summary>
    [Required] 
    public decimal Drawdown { get; set; }
    
    /// <summary>
    /// 當前回撤出現時間點
    /// </summary>
    public DateTime? DrawdownDatetime { get; set; }

    /// <summary>
    /// 總交易次數
    /// </summary>
    [Required]
    public int NumOfTrades { get; set; }

    /// <summary>
    /// 獲利交易次數
    /// </summary>
    [Required]
    public int NumOfWinTrades { get; set; }

    /// <summary>
    /// 虧損交易次數
    /// </summary>
    [Required]
    public int NumOfLossTrades { get; set; }

    /// <summary>
    /// 連續勝利次數
    /// </summary>
    [Required]
    public int MaxConsecutiveWinTrades { get; set; }

    /// <summary>
    /// 連續失敗次數
    /// </summary>
    [Required]
    public int MaxConsecutiveLossTrades { get; set; }

    /// <summary>
    /// 獲利因子
    /// </summary>
    [Required]
    public decimal ProfitFactor { get; set; }

    /// <summary>
    /// 投入資金報酬率 ROI
    /// </summary>
    [Required]
    public decimal ReturnOnInvestment { get; set; }

    /// <summary>
    /// 回撤比例
    /// </summary>
    [Required]
    public decimal MaxDrawdownRatio { get; set; }

    /// <summary>
    /// 最大單筆盈利
    /// </summary>
    [Required]
    public decimal MaxSingleTradeProfit { get; set; }

    /// <summary>
    /// 最大單筆虧損
    /// </summary>
    [Required]
    public decimal MaxSingleTradeLoss { get; set; }

    /// <summary>
    /// 風險報酬比
    /// </summary>
    [Required]
    public decimal RiskRewardRatio { get; set; }

    /// <summary>
    /// 根據交易記錄，和起始資金回朔推算該統計結果
    /// </summary>
    /// <param name="trades">交易記錄</param>
    /// <param name="initialCapital">起始資金</param>
    public static TradeStatistics FromTrades(IEnumerable<Trade> trades, decimal initialCapital)
    {
        // Win and loss counts and their P&L sums feed win rate, the averages and profit factor. A
        // trade with zero P&L takes the loss branch and counts as a loss.
        var totalWinTrades = 0;
        var totalLossTrades = 0;
        var totalWinPnl = 0m;
        var totalLossPnl = 0m;
        
        // 連續輸贏計數器，正數代表連續獲利次數，負數代表連續失敗的次數
        var consecutiveCount = 0;
        // This holds the best positive value of the streak counter; the loss side below holds the
        // lowest negative one, and its absolute value becomes MaxConsecutiveLossTrades.
        var maxConsecutiveWinTrades = 0;
        var minConsecutiveLossTrades = 0;
        
        // 總盈虧
        var totalPnl = 0m;
        
        // 最高全額
        var maxTotalProfit = 0m;
        // Timestamps stay null until the matching figure is first reached by a trade.
        DateTime? maxTotalProfitDatetime = default;
        // 最低全額
        var minTotalLoss = 0m;
        // minTotalLoss starts at 0 and only moves down, so a total that never goes below zero
        // leaves MaxTotalLoss at 0 with no timestamp.
        DateTime? minTotalLossDatetime = default;
        
        // 最大回撤
        var maxDrawdown = 0m;
        // Drawdowns are stored as zero or negative numbers, measured as the running total minus
        // the peak so far, so maxDrawdown is the most negative value seen.
        DateTime? maxDrawdownDatetime = default;
        // 當前回撤
        var drawdown = 0m;
        DateTime? drawdownDatetime = default;
        
        // The largest single loss is kept as a negative number, or 0 when there are no losing
        // trades.
        var maxSingleTradeProfit = 0m;
        var maxSingleTradeLoss = 0m;

        var sortedTrades = new List<Trade>();
        // OrderBy is a stable sort, so trades with the same close time keep their input order. The
        // input sequence is read once here, and the loop and the count use this list.
        sortedTrades.AddRange(trades.OrderBy(t => t.ClosePositionDatetime));
        
        // 以平倉時間，重新排序交易記錄
        trades = sortedTrades;
        
        // Worked example with P&L +100, -50, -80, +200: the totals are 100, 50, -30, 170; the peak
        // goes 100 then 170; drawdown goes -50, -130, then back to 0 at the new peak; maxDrawdown
        // is -130 and MaxTotalLoss is -30.
        foreach (var trade in trades)
        {
            // 累積盈虧
            totalPnl += trade.Pnl;

            // 處理盈利交易
            if (trade.Pnl > 0)
            {
                // 更新最大單筆盈利
                maxSingleTradeProfit = Math.Max(maxSingleTradeProfit, trade.Pnl);

                // 如果當前累積全額大於等於最高全額，則更新最高全額和回撤歸零
                if (maxTotalProfit <= totalPnl)
                {
                    // Reaching or passing the peak clears the current drawdown. A winning trade
                    // below the peak leaves the drawdown as it was until the next loss or a new
                    // peak.
                    drawdown = 0;
                    drawdownDatetime = default;

                    // The peak is updated only in the winning branch, which is enough, since only
                    // a positive trade can raise the running total.
                    maxTotalProfit = totalPnl;
                    maxTotalProfitDatetime = trade.ClosePositionDatetime;
                }
                
                totalWinTrades += 1;
                totalWinPnl += trade.Pnl;
                
                // 計算連續盈利次數
                consecutiveCount = consecutiveCount > 0 ? consecutiveCount + 1 : 1;
                // The counter resets to 1 after any loss, so the longest run of wins is kept here.
                maxConsecutiveWinTrades = Math.Max(consecutiveCount, maxConsecutiveWinTrades);
            }
            // 處理虧損交易
            else
            {
                // 更新最大單筆虧損（虧損額度為負值，因此取最小值）
                maxSingleTradeLoss = Math.Min(maxSingleTradeLoss, trade.Pnl);

                // 如果當前累積全額小於等於最低全額，則更新最低全額
                if (minTotalLoss >= totalPnl)
                {
                    // The trough is updated only on losing or zero trades, since only those can
                    // lower the running total.
                    minTotalLoss = totalPnl;
                    minTotalLossDatetime = trade.ClosePositionDatetime;
                }

                // 回撤 = 當前累積全額 - 最高全額，若回撤加深則更新當前回撤
                if (drawdown >= totalPnl - maxTotalProfit)
                {
                    // A loss that makes the gap to the peak no deeper leaves the drawdown and its
                    // time unchanged. For example, with a peak of 100, a drawdown of -130 and a
                    // new total of -10, the gap is -110 and the drawdown stays -130.
                    drawdown = totalPnl - maxTotalProfit;
                    drawdownDatetime = trade.ClosePositionDatetime;

                    // 如果當前最大回撤大於等於當前回撤，則更新最大回撤
                    if (maxDrawdown >= drawdown)
                    {
                        // Because the >= comparison is used, an equal drawdown moves the timestamp
                        // to the latest trade that reached it.
                        maxDrawdown = drawdown;
                        maxDrawdownDatetime = trade.ClosePositionDatetime;
                    }
                }
                
                totalLossTrades += 1;
                totalLossPnl += trade.Pnl;
                
                // 計算連續虧損次數
                consecutiveCount = consecutiveCount < 0 ? consecutiveCount - 1 : -1;
                // A win resets the counter to 1, so two losses in a row reach -2 and end up
                // reported as 2.
                minConsecutiveLossTrades = Math.Min(consecutiveCount, minConsecutiveLossTrades);
            }
        }
        
        // 獲取總交易次數
        var numOfTrades = trades.Count();
        
        // 計算勝率
        var winRate = numOfTrades != 0 ? Math.Round(Convert.ToDecimal(totalWinTrades) / numOfTrades, 3) : 0m;
        
        // 計算獲利因子 = 總獲利交易損益 / | 總虧損交易損益|
        var profitFactor = totalLossPnl != 0m ? Math.Round(totalWinPnl / Math.Abs(totalLossPnl), 3) : 0m;

        // 計算每次交易平均損益 = 所有交易總損益 / 總交易次數
        var avgPnl = numOfTrades != 0 ? Math.Round(totalPnl / numOfTrades, 3) : 0m;
        
        // 平均獲利 = 所有盈利交易總損益 / 獲利交易次數
        var avgWin = totalWinTrades != 0 ? Math.Round(totalWinPnl / totalWinTrades, 3) : 0m;
    
        // 平均虧損 = 所有虧損交易總損益 / 虧損交易次數
        var avgLoss = totalLossTrades != 0 ? Math.Round(totalLossPnl / totalLossTrades, 3) : 0m;
        
        // 計算投入資金報酬率 = 總盈虧 / 初始資金
        var roi = initialCapital != 0m ? Math.Round(totalPnl / initialCapital, 3) : 0m;
        
        // 計算回撤比例 = 最大回撤 / 初始資金
        var drawdownRatio = initialCapital != 0m ? Math.Round(maxDrawdown / initialCapital, 3) : 0m;
        
        // 計算風險報酬比 = 平均獲利 / 平均虧損的絕對值
        var riskRewardRatio = avgLoss != 0 ? Math.Abs(Math.Round(avgWin / avgLoss, 3)) : 0m;
        
        // With the example trades and 1000 of starting capital: WinRate 2/4 = 0.5, ProfitFactor
        // 300/130 ≈ 2.308, AvgPnl 42.5, AvgWin 150, AvgLoss -65, RiskRewardRatio |150/-65| ≈
        // 2.308, ROI 0.17, and drawdown ratio -0.13, which is negative because maxDrawdown is.
        return new TradeStatistics
        {
            WinRate = winRate,
            TotalPnl = totalPnl,
            AvgPnl = avgPnl,
            AvgWin = avgWin,
            AvgLoss = avgLoss,
            MaxTotalProfit = maxTotalProfit,
            MaxTotalProfitDatetime = maxTotalProfitDatetime,
            MaxTotalLoss = minTotalLoss,
            MaxTotalLossDatetime = minTotalLossDatetime,
            MaxDrawdown = maxDrawdown,
            MaxDrawdownDatetime = maxDrawdownDatetime,
            Drawdown = drawdown,
            DrawdownDatetime = drawdownDatetime,
            NumOfTrades = numOfTrades,
            NumOfWinTrades = totalWinTrades,
            NumOfLossTrades = totalLossTrades,
            MaxConsecutiveWinTrades = maxConsecutiveWinTrades,
            MaxConsecutiveLossTrades = Math.Abs(minConsecutiveLossTrades),
            ProfitFactor = profitFactor,
            ReturnOnInvestment = roi,
            MaxDrawdownRatio = drawdownRatio,
            MaxSingleTradeProfit = maxSingleTradeProfit,
            MaxSingleTradeLoss = maxSingleTradeLoss,
            RiskRewardRatio = riskRewardRatio
        };
    }
    
    /// <summary>
    /// Copies the stored figures one by one. MaxDrawdownDatetime and DrawdownDatetime are not
    /// copied and stay null.
    /// </summary>
    public static TradeStatistics FromPerformanceOverview(PerformanceOverviewEntity performanceOverview) => new()
    {
        WinRate = performanceOverview.WinRate,
        TotalPnl = performanceOverview.TotalPnl,
        AvgPnl = performanceOverview.AvgPnl,
        AvgWin = performanceOverview.AvgWin,
        AvgLoss = performanceOverview.AvgLoss,
        MaxTotalProfit = performanceOverview.MaxTotalProfit,
        MaxTotalLoss = performanceOverview.MaxTotalLoss,
        MaxDrawdown = performanceOverview.MaxDrawdown,
        Drawdown = performanceOverview.Drawdown,
        NumOfTrades = performanceOverview.NumOfTrades,
        NumOfWinTrades = performanceOverview.NumOfWinTrades,
        NumOfLossTrades = performanceOverview.NumOfLossTrades,
        MaxConsecutiveWinTrades = performanceOverview.MaxConsecutiveWinTrades,
        MaxConsecutiveLossTrades = performanceOverview.MaxConsecutiveLossTrades,
        ProfitFactor = performanceOverview.ProfitFactor,
        MaxTotalProfitDatetime = performanceOverview.MaxTotalProfitDatetime,
        MaxTotalLossDatetime = performanceOverview.MaxTotalLossDatetime,
        ReturnOnInvestment = performanceOverview.ReturnOnInvestment,
        MaxSingleTradeProfit = performanceOverview.MaxSingleTradeProfit,
        MaxSingleTradeLoss = performanceOverview.MaxSingleTradeLoss,
        MaxDrawdownRatio = performanceOverview.MaxDrawdownRatio,
        RiskRewardRatio = performanceOverview.RiskRewardRatio
    };
    
    /// <summary>
    /// Subtracts field by field. All timestamps come out null, and ProfitFactor is not subtracted,
    /// so it keeps its default of 0. Ratios are subtracted directly rather than recomputed from
    /// counts.
    /// </summary>
    public static TradeStatistics operator - (TradeStatistics t1, TradeStatistics t2) => new()
    {
        WinRate = t1.WinRate - t2.WinRate,
        TotalPnl = t1.TotalPnl - t2.TotalPnl,
        AvgPnl = t1.AvgPnl - t2.AvgPnl,
        AvgWin = t1.AvgWin - t2.AvgWin,
        AvgLoss = t1.AvgLoss - t2.AvgLoss,
        MaxTotalProfit = t1.MaxTotalProfit - t2.MaxTotalProfit,
        MaxTotalLoss = t1.MaxTotalLoss - t2.MaxTotalLoss,
        MaxDrawdown = t1.MaxDrawdown - t2.MaxDrawdown,
        Drawdown = t1.Drawdown - t2.Drawdown,
        NumOfTrades = t1.NumOfTrades - t2.NumOfTrades,
        NumOfWinTrades = t1.NumOfWinTrades - t2.NumOfWinTrades,
        NumOfLossTrades = t1.NumOfLossTrades - t2.NumOfLossTrades,
        MaxConsecutiveWinTrades = t1.MaxConsecutiveWinTrades - t2.MaxConsecutiveWinTrades,
        MaxConsecutiveLossTrades = t1.MaxConsecutiveLossTrades - t2.MaxConsecutiveLossTrades,
        ReturnOnInvestment = t1.ReturnOnInvestment - t2.ReturnOnInvestment,
        MaxSingleTradeProfit = t1.MaxSingleTradeProfit - t2.MaxSingleTradeProfit,
        MaxSingleTradeLoss = t1.MaxSingleTradeLoss - t2.MaxSingleTradeLoss,
        MaxDrawdownRatio = t1.MaxDrawdownRatio - t2.MaxDrawdownRatio,
        RiskRewardRatio = t1.RiskRewardRatio - t2.RiskRewardRatio
    };
}
