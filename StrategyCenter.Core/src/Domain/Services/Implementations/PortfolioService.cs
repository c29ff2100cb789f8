/*
 * Builds a strategy's day-by-day profit and loss by merging unrealised figures, valued from daily
 * quotes against non-option transactions, with realised figures summed from closed trades.
 * CalculateDailyPnlAsync picks the date window, awaits the unrealised helper and then the realised
 * helper, and folds both into one entity per date. The unrealised helper loads symbols,
 * transactions and instruments, then values each symbol in parallel through PositionSummary.
 * Quotes are shared across calls through a cache that expires after 30 minutes. Results from the
 * parallel workers are gathered into a list under a lock.
 */
using StrategyCenter.Core.Abstractions;
using Microsoft.Extensions.Logging;
using StrategyCenter.Core.Domain.Services.Interfaces;
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain.Services.Implementations;

/// <summary>
/// 「投資組合」相關函式庫
/// </summary>
public sealed class PortfolioService : IPortfolioService
{
    private ILogger<PortfolioService> _logger;

    private ITransactionService _transactionService;

    private IInstrumentService _instrumentService;

    private ICacheService _cacheService;

    private IQuoteProvider _quoteProvider;

    public PortfolioService(ILogger<PortfolioService> _logger,
                            ITransactionService _transactionService,
                            IInstrumentService _instrumentService,
                            ICacheService _cacheService,
                            IQuoteProvider _quoteProvider)
    {
        this._logger = _logger;

        this._transactionService = _transactionService;

        this._instrumentService = _instrumentService;

        this._cacheService = _cacheService;

        this._quoteProvider = _quoteProvider;
    }

    /// <summary>
    /// 計算策略的每日盈虧數字
    /// </summary>
    /// <param name="lastStablePortfolio">最後穩定投資組合（上次計算）</param>
    [AllowAnonymous]
    public async Task<IEnumerable<PortfolioEntity>> CalculateDailyPnlAsync(StrategyId strategyId, PortfolioEntity? lastStablePortfolio = null, CancellationToken cancellationToken = default)
    {
        // The window starts the day after the last stable portfolio; without one it is MinValue,
        // which the unrealised helper turns into thirty days ago.
        var datetimeGte = lastStablePortfolio?.Datetime.AddDays(1) ?? DateTimeWrapper.MinValue;

        var datetimeLte = DateTimeWrapper.Now.AddDays(3);

        // 每日未實現（用最新的行情價格組投資組合，越算越準確，需歷史資料算才算的準）
        var unrealisedPnl = await GetDailyUnrealisedPnlAsync(strategyId, datetimeGte, datetimeLte, cancellationToken) ?? Array.Empty<PortfolioEntity>();

        // 每日已實現（用實際的交易紀錄計算盈虧）
        var realisedPnl = await GetDailyRealizedPnlAsync(strategyId, datetimeGte, datetimeLte, cancellationToken) ?? Array.Empty<PortfolioEntity>();

        // Each date gets one entity holding the summed daily unrealised, realised and net figures;
        // the cumulative fields are zero here and are filled in by the ordered pass below.
        var dailyPortfolios = unrealisedPnl.Concat(realisedPnl).GroupBy(x => x.Datetime, (datetime, portfolio) =>
        {
            return PortfolioEntity.Create(strategyId, datetime, 0, 0, 0, portfolio.Sum(x => x.DailyUnrealizedPnl), portfolio.Sum(x => x.DailyRealizedPnl), portfolio.Sum(x => x.DailyUnrealizedPnl) + portfolio.Sum(x => x.DailyRealizedPnl));
        });

        decimal basePnl = lastStablePortfolio?.RealizedPnl ?? 0;

        // basePnl is a running total updated inside the projection, so the date ordering makes it
        // accumulate chronologically. Example: base 100 with daily realised 10 then -5 gives
        // RealizedPnl 110 then 105, and each total adds that day's unrealised figure.
        return dailyPortfolios.OrderBy(r => r.Datetime).Select(x => PortfolioEntity.Create(x.StrategyId, x.Datetime, x.DailyUnrealizedPnl, basePnl += x.DailyRealizedPnl, x.DailyUnrealizedPnl + basePnl,
                                                                                     x.DailyUnrealizedPnl, x.DailyRealizedPnl, x.DailyNetPnl));
    }

    /// <summary>
    /// 取得策略盈虧資料
    /// </summary>
    private async Task<IEnumerable<PortfolioEntity>> GetDailyUnrealisedPnlAsync(StrategyId strategyId, DateTime datetimeGte, DateTime datetimeLte, CancellationToken cancellationToken = default)
    {
        if (datetimeGte == DateTimeWrapper.MinValue)
        {
            // With no earlier portfolio, the unrealised series covers the last thirty days.
            datetimeGte = DateTimeWrapper.Now.Date.AddDays(-30);
        }

        // 查詢行情要多一個月
        var queryBeginDate = DateTimeWrapper.Now.Date.AddDays(-40);

        var symbols = await _transactionService.GetUniqueSymbolsAsync(strategyId, queryBeginDate, datetimeLte, cancellationToken);

        // Options symbols are left out of unrealised valuation.
        symbols = symbols.Where(s => s.Root != SymbolRoot.Options);

        IEnumerable<TransactionEntity> transactions = await _transactionService.ListAsync(strategyId, symbols, queryBeginDate, datetimeLte, true, true, cancellationToken);

        var instruments = await _instrumentService.GetBySymbolsAsync(symbols, useCache: true, cancellationToken);

        // Without transactions there is nothing to value, so no quotes are requested.
        if (!transactions.Any())
        {
            return Array.Empty<PortfolioEntity>();
        }

        var quoteDatetimeGte = DateTimeWrapper.Now.Date.AddDays(-30);

        var quoteDatetimeLte = DateTimeWrapper.Now.Date.AddDays(1);

        // Container for valid results
        var portfolios = new List<PortfolioEntity>();

        // Process symbols in parallel
        await Parallel.ForEachAsync(symbols, async (symbol, cancelToken) =>
        {
            // A symbol with no instrument is valued with a point value and exchange rate of 1.
            var instrument = instruments.GetValueOrDefault(symbol.Root);
            var bigPointValue = instrument?.BigPointValue ?? 1;
            var exchangeRate = instrument?.Currency.ExchangeRate ?? 1;

            // The key holds only the symbol, so the cached daily quotes are reused by every
            // strategy for thirty minutes.
            string cachekey = $"portfolio-{symbol.Value}";
            var quotes = _cacheService.GetValue<IEnumerable<Quote>>(cachekey);

            if (quotes == null)
            {
                quotes = await _quoteProvider.GetHistoryQuotes(symbol, quoteDatetimeGte, quoteDatetimeLte, "D");
                _cacheService.SetValue(cachekey, quotes, TimeSpan.FromMinutes(30));
            }

            try
            {
                IEnumerable<TransactionEntity> thisSymbolTransactions;

                lock (transactions)
                    thisSymbolTransactions = transactions.Where(t => t.Symbol == symbol);

                if (thisSymbolTransactions.Any())
                {
                    // Quotes are kept from one day before the first transaction returned for this
                    // symbol, so the position is priced from its opening.
                    long timestamp = new DateTimeOffset(thisSymbolTransactions.First().Datetime.AddDays(-1)).ToUnixTimeMilliseconds();

                    quotes = quotes.Where(q => q.Timestamp >= timestamp);

                    var summary = new PositionSummary(thisSymbolTransactions, quotes, bigPointValue, exchangeRate);

                    IEnumerable<PortfolioEntity> thisSymbolSummary = summary.GetSummary();

                    lock (portfolios)
                        portfolios.AddRange(thisSymbolSummary);
                }
            }
            catch (Exception ex)
            {
                // A failing symbol is logged and contributes nothing, while the other symbols
                // still finish.
                this._logger.LogError("計算策略{StrategyId} 商品{Symbol} 時遇到錯誤 {Error}", strategyId.Value, symbol.Value, ex);
            }
        });

        // Per-symbol rows are trimmed to the window and summed per date into one unrealised
        // figure.
        return portfolios.Where(x => x.Datetime >= datetimeGte && x.Datetime <= datetimeLte)
                        .GroupBy(x => x.Datetime, (datetime, portfolio) => PortfolioEntity.Create(strategyId, datetime)
                                .WithDailyUnrealizedPnl(portfolio.Sum(x => x.DailyUnrealizedPnl))
                        ).OrderBy(r => r.Datetime);
    }

    /// <summary>
    /// Realised profit is taken from trades, including simulated ones, grouped by the calendar date
    /// of the position close, with each group's Pnl summed.
    /// </summary>
    private async Task<IEnumerable<PortfolioEntity>> GetDailyRealizedPnlAsync(StrategyId strategyId, DateTime datetimeGte, DateTime datetimeLte, CancellationToken cancellationToken = default)
    {
        var trades = await this._transactionService.GetTradesAsync(strategyId, datetimeGte, datetimeLte, includeSimulated: true, includeCumulativePnl: false, cancellationToken);

        return trades.GroupBy(x => x.ClosePositionDatetime.Date, (datetime, tradeGroup) => PortfolioEntity.Create(strategyId, datetime)
                                .WithDailyRealizedPnl(tradeGroup.Sum(x => x.Pnl)))
                     .OrderBy(r => r.Datetime);
    }
}
