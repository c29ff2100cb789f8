/*
 * Holds a named market-hours group, made of a timezone plus weekly trading sessions, and answers
 * whether the current moment falls inside any session.
 */
using SeldeVia.SharedKernel;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.Instruments;
using System.Text.Json.Serialization;

namespace StrategyCenter.Core.Domain {
    public sealed class MarketHoursEntity : Entity<MarketHoursName> {
        private MarketHoursEntity(MarketHoursName id,
                                  Timezone timezone,
                                  IReadOnlyList<TradingSession> tradingSessions) : base(id) {
            Timezone = timezone;
            TradingSessions = tradingSessions;
        }

        /// <summary>
        /// Exposes the id's string value, because the group name is the identity.
        /// </summary>
        public string Name => Id.Value;
        public Timezone Timezone { get; private set; }
        public IReadOnlyList<TradingSession> TradingSessions { get; private set; }

        [JsonIgnore]
        public IReadOnlyList<InstrumentEntity> Instruments { get; private set; }

        /// <summary>
        /// With no sessions the market counts as always open. Otherwise the current time is
        /// converted to the group's timezone and each session is tried in turn. On the session's
        /// own weekday the time must be at or after opening and, unless the session crosses
        /// midnight, at or before closing. A cross-day session also matches the next weekday up to
        /// and including closing. For a Monday 15:00–05:00 session, Tuesday 04:30 returns true and
        /// Tuesday 05:01 does not. Any exception is written to the console and the method returns
        /// false.
        /// </summary>
        public bool IsTradingTime() {
            if (TradingSessions.Count == 0) {
                return true;
            }

            try {
                var nowTime = TimeZoneInfo.ConvertTime(DateTimeWrapper.Now, Timezone.Info);
                var nowDayOfWeek = nowTime.DayOfWeek;
                var nowTimeOfDay = nowTime.TimeOfDay;
                foreach (var tradingSession in TradingSessions) {
                    // Wraps Saturday round to Sunday: (6 + 1) % 7 = 0.
                    var nextDayOfWeek = (DayOfWeek)(((int)tradingSession.DayOfWeek + 1) % 7);
                    if (tradingSession.DayOfWeek == nowDayOfWeek) {
                        if (nowTimeOfDay < tradingSession.OpeningTime) {
                            continue;
                        }

                        if (!tradingSession.CrossDay && nowTimeOfDay > tradingSession.ClosingTime) {
                            continue;
                        }

                        return true;
                    }

                    if (tradingSession.CrossDay && nextDayOfWeek == nowDayOfWeek && nowTimeOfDay <= tradingSession.ClosingTime) {
                        return true;
                    }
                }
            }

            catch (Exception ex) {
                Console.WriteLine($"{this} {ex})");
            }

            return false;
        }

        public static MarketHoursEntity Create(MarketHoursName name,
                                               Timezone timezone,
                                               List<TradingSession> tradingSessions) {
            return new MarketHoursEntity(name, timezone, tradingSessions);
        }

        public MarketHoursEntity SetTimezone(Timezone timezone) {
            Timezone = timezone;
            return this;
        }

        public MarketHoursEntity SetTradingSessions(List<TradingSession> tradingSessions) {
            TradingSessions = tradingSessions;
            return this;
        }
    }
}
