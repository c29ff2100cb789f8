/*
 * Replays transactions in order to keep first-in-first-out open lots, recording after each
 * transaction the net signed quantity and average open price under that transaction's date.
 * GetSummary then walks the quotes and, for each one, applies the latest recorded date on or
 * before the quote's UTC date, emitting a daily unrealized PnL snapshot whenever that quantity is
 * nonzero. The lots, direction and per-date records are instance state, so they carry over into
 * any later call on the same object.
 */
using System.Text.Json.Serialization;
using StrategyCenter.Core.Domain.Enumerations;

namespace StrategyCenter.Core.Domain.Shared;

public sealed class PositionSummary(IEnumerable<TransactionEntity> _transactions, IEnumerable<Quote> _quotes, decimal _bigPointValue, decimal _exchangeRate)
{
    /// <summary>
    /// Open lots in arrival order; closes consume from index 0.
    /// </summary>
    private readonly List<TradeLotDetail> _openLotDetails = new();

    /// <summary>
    /// Direction of the most recent opening transaction; closing transactions leave it unchanged.
    /// </summary>
    private OrderBs _bs = OrderBs.Buy;
    /// <summary>
    /// Keyed by date, so several transactions on one date leave only the last state.
    /// </summary>
    private readonly Dictionary<DateTime, Breakdown> breakdowns = new();

    public List<PortfolioEntity> GetSummary()
    {
        foreach (var transaction in _transactions)
        {
            if (transaction.PositionType == PositionType.Open)
            {
                _bs = transaction.Bs;

                AddPosition(transaction);
            }
            else
            {
                ClosePosition(transaction.Qty);
            }

            // Recorded after every transaction, opening or closing, so each date reflects the
            // position as it stood after its last trade.
            AddBreakdown(transaction);
        }

        var snapshots = new List<PortfolioEntity>();

        var currentBreakdown = new Breakdown(0, 0m);

        var breakdownDates = breakdowns.Keys.OrderBy(d => d).ToList();

        foreach (var quote in _quotes)
        {
            var quoteDate = DateTimeOffset.FromUnixTimeMilliseconds(quote.Timestamp).UtcDateTime.Date;

            // Quote order does not matter here, since the dates are sorted and the latest one not
            // after the quote date is chosen.
            var applicableDate = breakdownDates.LastOrDefault(d => d <= quoteDate);

            // With no such date, LastOrDefault yields DateTime's default, so the previous
            // breakdown is kept; initially that is zero quantity and no snapshot is emitted.
            if (applicableDate != default)
            {
                currentBreakdown = breakdowns[applicableDate];
            }

            if (currentBreakdown.Qty != 0)
            {
                // Example: lots 2@100 and 1@106 give qty 3, avg 102; close 105, big point value
                // 50, rate 1 give 3×3×50×1 = 450.
                var unrealizedPnl = currentBreakdown.Qty * (quote.Close - currentBreakdown.AveragePrice) * _bigPointValue * _exchangeRate;

                var snapshot = PortfolioEntity.Create(StrategyId.Null, quoteDate).WithDailyUnrealizedPnl(unrealizedPnl);

                snapshots.Add(snapshot);
            }
        }

        return snapshots;
    }

    private void AddBreakdown(TransactionEntity transaction)
    {
        var totalAmount = _openLotDetails.Sum(lotDetail => lotDetail.Price * lotDetail.Qty);
        var totalQty = _openLotDetails.Sum(lotDetail => lotDetail.Qty);

        var breakdownDate = transaction.Datetime.Date;

        if (transaction.Symbol.IsTaiwanProduct)
        {
            // For Taiwan products, trades at or after 05:45 count toward the following day.
            if (transaction.Datetime.TimeOfDay >= new TimeSpan(5, 45, 0))
            {
                breakdownDate = breakdownDate.AddDays(1);
            }
        }

        // A negative quantity for sells makes the PnL formula positive when the price falls below
        // the average.
        var signedQty = _bs == OrderBs.Buy ? totalQty : -totalQty;
        // An empty book gives an average of 0 instead of dividing by zero.
        var averagePrice = totalQty != 0 ? Math.Round(totalAmount / totalQty, 4) : 0;

        breakdowns[breakdownDate] = new Breakdown(signedQty, averagePrice);
    }

    private void AddPosition(TransactionEntity transaction)
    {
        _openLotDetails.Add(new TradeLotDetail(transaction.Datetime, transaction.Price, transaction.Qty, transaction.Commission.Value, transaction.Tax.Value));
    }

    private void ClosePosition(int closeQty)
    {
        while (closeQty > 0 && _openLotDetails.Count > 0)
        {
            var openPosition = _openLotDetails.First();
            var openQty = openPosition.Qty;

            // Example: lots [2,3] and close 4 remove the 2-lot, then shrink the 3-lot to 1.
            if (openQty <= closeQty)
            {
                _openLotDetails.RemoveAt(0);
                closeQty -= openQty;
            }
            else
            {
                var resizedQty = openPosition.Qty - closeQty;

                // TradeLotDetail is a record, so the lot is replaced by a copy with the reduced
                // quantity.
                _openLotDetails[0] = openPosition with {Qty = resizedQty};

                // The remaining close qty is fully absorbed by the front position.
                return;
            }
        }

        // If there still remains close qty, it means that no enough open position to close
        if (closeQty > 0)
        {
            throw new InvalidOperationException("Not enough open position to close.");
        }
    }
}

public sealed class Quote
{
    public string Symbol { get; set; } = default!;
    public DateTime DateTime { get; set; }

    /// <summary>
    /// GetSummary reads this JSON "time" value as Unix milliseconds and takes its UTC date.
    /// </summary>
    [JsonPropertyName("time")]
    public long Timestamp { get; set; }

    public decimal Open { get; set; }
    public decimal High { get; set; }
    public decimal Low { get; set; }
    public decimal Close { get; set; }
    public decimal Volume { get; set; }
    public decimal Bid { get; set; }
    public decimal Ask { get; set; }
}
