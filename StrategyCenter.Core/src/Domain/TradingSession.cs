/*
 * Describes one weekly trading session as a weekday with opening and closing times of day, and
 * equality compares all three values.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain {
    public sealed class TradingSession : ValueObject {
        public TradingSession(DayOfWeek dayOfWeek, TimeSpan openingTime, TimeSpan closingTime) {
            DayOfWeek = dayOfWeek;
            OpeningTime = openingTime;
            ClosingTime = closingTime;
        }

        public DayOfWeek DayOfWeek { get; init; }
        public TimeSpan OpeningTime { get; init; }
        public TimeSpan ClosingTime { get; init; }
        /// <summary>
        /// True when closing comes before opening, as in 15:00 to 05:00, meaning the session ends
        /// on the next day; equal times do not count as crossing.
        /// </summary>
        public bool CrossDay => OpeningTime > ClosingTime;

        public static TradingSession From(DayOfWeek dayOfWeek, TimeSpan openingTime, TimeSpan closingTime) {
            return new TradingSession(dayOfWeek, openingTime, closingTime);
        }

        protected override IEnumerable<object> GetAtomicValues() {
            yield return DayOfWeek;
            yield return OpeningTime;
            yield return ClosingTime;
        }
    }
}
