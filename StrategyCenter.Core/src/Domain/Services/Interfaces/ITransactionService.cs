/*
 * Declares the transaction contract for strategies. It creates transaction entities from live or
 * simulated internal orders and produces summaries per strategy or per batch of strategies. It
 * also queries open interest, archives by strategy, symbol and transaction id, and reads symbols,
 * trades, filtered lists and position details.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain.Services.Interfaces;

public interface ITransactionService
{
    /// <summary>
    /// Open interest arrives as an int argument instead of being fetched here; useRealtimePrice
    /// defaults to false.
    /// </summary>
    Task<List<TransactionEntity>> CreateFromInternalOrder(
        InternalOrderEntity order,
        int openInterest,
        bool useRealtimePrice = false,
        CancellationToken cancellationToken = default
    );

	/// <summary>
	/// A single onlineDatetime applies to the whole list of orders.
	/// </summary>
	Task<List<TransactionEntity>> CreateFromSimulatedInternalOrders(
		List<InternalOrderEntity> orders,
		DateTime onlineDatetime,
		CancellationToken cancellationToken = default
    );

    Task<List<TransactionEntity>> GetTransactionsSummaryForStrategyAsync(StrategyId strategyId, CancellationToken cancellationToken = default);
    /// <summary>
    /// Batch form of the method above, returning one list per StrategyId key.
    /// </summary>
    Task<Dictionary<StrategyId, List<TransactionEntity>>> GetTransactionsSummaryForStrategiesAsync(List<StrategyId> strategyIds, CancellationToken cancellationToken = default);
    /// <summary>
    /// An empty Maybe leaves the strategy unconstrained; the single form returns Maybe because an
    /// open interest may be absent.
    /// </summary>
    Task<List<OpenInterest>> GetOpenInterestsAsync(Maybe<StrategyId> strategyId, CancellationToken cancellationToken = default);
    Task<Maybe<OpenInterest>> GetOpenInterestAsync(StrategyId strategyId, Symbol symbol, CancellationToken cancellationToken = default);

	Task ArchiveTransactionsAsync(
		StrategyId strategyId,
		Symbol symbol,
		TransactionId transactionId,
		CancellationToken cancellationToken = default
	);

	/// <summary>
	/// Omitted date bounds take default(DateTime), which is DateTime.MinValue.
	/// </summary>
	Task<IEnumerable<Symbol>> GetUniqueSymbolsAsync(StrategyId strategyId, DateTime datetimeGte = default, DateTime datetimeLte = default, CancellationToken cancellationToken = default);
    /// <summary>
    /// includeSimulated defaults to true and includeCumulativePnl to false; the overload below is
    /// identical except that it takes no symbol.
    /// </summary>
    Task<IEnumerable<Trade>> GetTradesAsync(StrategyId strategyId, Symbol symbol, DateTime datetimeGte = default, DateTime datetimeLte = default, bool includeSimulated = true, bool includeCumulativePnl = false, CancellationToken cancellationToken = default);
    Task<IEnumerable<Trade>> GetTradesAsync(StrategyId strategyId, DateTime datetimeGte = default, DateTime datetimeLte = default, bool includeSimulated = true, bool includeCumulativePnl = false, CancellationToken cancellationToken = default);
    /// <summary>
    /// Unlike the trade queries, every filter here is required, including both date bounds and the
    /// archived and simulated switches.
    /// </summary>
    Task<List<TransactionEntity>> ListAsync(StrategyId strategyId, IEnumerable<Symbol> symbols, DateTime datetimeGte, DateTime datetimeLte, bool includeArchived, bool includeSimulated, CancellationToken cancellationToken = default);
    Task<List<PositionDetail>> ListPositionDetails(StrategyId strategyId, CancellationToken cancellationToken = default);
}
