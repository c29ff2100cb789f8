/*
 * Quote source: realtime quotes for one symbol or many, historical quotes over a time range, and a
 * market price that depends on order side.
 */
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Abstractions
{
    public interface IQuoteProvider
    {
        Task<Quote> GetRealtimeQuote(Symbol symbol);
        Task<IEnumerable<Quote>> GetRealtimeQuotes(IEnumerable<Symbol> symbols);
        /// <summary>
        /// Both time bounds default to DateTime.MinValue and resolution defaults to the string "1".
        /// </summary>
        Task<IEnumerable<Quote>> GetHistoryQuotes(Symbol symbol, DateTime datetimeGte = default, DateTime datetimeLte = default, string resolution = "1");
        /// <summary>
        /// The nullable result lets an implementation report that no price is available for this
        /// symbol and side.
        /// </summary>
        Task<decimal?> GetMarketPriceAsync(Symbol symbol, OrderBs bs);
    }
}
