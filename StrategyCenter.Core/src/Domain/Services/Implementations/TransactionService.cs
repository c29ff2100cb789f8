/*
 * Turns internal orders into open and close transaction records and reads stored transactions back
 * as trades, open interest, summaries and position details. Order conversion splits an order that
 * crosses zero into a close and an open, pricing commission and tax through the instrument
 * service. Open interest is the net of buys minus sells over transactions whose ArchivedGroupId is
 * -1, and archiving moves such transactions into numbered groups. Trades and position details both
 * match closes or quotes against per-unit open lots rebuilt from the transactions that ListAsync
 * loads, valued with each instrument's big point value, slippage and currency exchange rate.
 */
using SeldeVia.SharedKernel.Monads;
using SeldeVia.SharedKernel.Specifications;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.Transactions;
using StrategyCenter.Core.Domain.Entities.Transactions.Specifications;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using System.Collections.Concurrent;

namespace StrategyCenter.Core.Domain.Services.Implementations
{
    public class TransactionService : ITransactionService
    {
        /// <summary>
        /// Repository access; the open interest queries also branch on its IsNpgsql flag to pick
        /// PostgreSQL or SQL Server SQL.
        /// </summary>
        private readonly IUnitOfWork _unitOfWork;
        /// <summary>
        /// Source of commission, trading tax and instrument data such as big point value, slippage
        /// and exchange rate.
        /// </summary>
        private readonly IInstrumentService _instrumentService;
        /// <summary>
        /// Realtime price source, used for order pricing when asked and for marking open positions.
        /// </summary>
        private readonly IQuoteProvider _quoteProvider;

        public TransactionService(IUnitOfWork _unitOfWork, IInstrumentService _instrumentService, IQuoteProvider _quoteProvider)
        {
            // The parameters share the field names, so "this." is what targets the fields; without
            // it each parameter would be assigned to itself and the fields would stay null.
            this._unitOfWork = _unitOfWork;
            this._instrumentService = _instrumentService;
            this._quoteProvider = _quoteProvider;
        }

        /// <summary>
        /// Builds one or two transactions for an order given the signed open interest before it.
        /// Same direction or flat opens; an opposite order that reaches zero or stays on the same
        /// side closes; one that crosses zero closes the whole old position and opens the rest.
        /// Example with openInterest 3 (long): sell 2 gives final 1, close 2; sell 3 gives final 0,
        /// close 3; sell 5 gives final -2, close 3 then open 2; buy 2 opens 2.
        /// </summary>
        [AllowAnonymous]
        public async Task<List<TransactionEntity>> CreateFromInternalOrder(InternalOrderEntity order, int openInterest, bool useRealtimePrice = false, CancellationToken cancellationToken = default)
        {
            var transactions = new List<TransactionEntity>();
            var isSimulated = order.OrderType == OrderType.Simulated;
            // With useRealtimePrice the quote provider's price for the symbol and side is used,
            // falling back to the order price when it returns null; otherwise the order price is
            // used directly.
            var marketPrice = useRealtimePrice ? await _quoteProvider.GetMarketPriceAsync(order.Symbol, order.Bs) ?? order.Price : order.Price;
            var oldOpenInterestSign = Math.Sign(openInterest);
            var orderDirection = order.Bs.PositionSign;
            // Signed order size, e.g. a sell of 5 becomes -5, so adding it to openInterest yields
            // the position after the order.
            var orderQty = order.Qty * orderDirection;
            var finalPosition = orderQty + openInterest;
            var finalPositionSign = Math.Sign(finalPosition);

            // The parameters shadow the outer openInterest and orderQty, so each call prices and
            // records only the part it is given. Commission and tax are computed per call for that
            // quantity. Simulated orders use the simulated factory with the order's creation time
            // and no positions; others record the position before and after, e.g. before 3,
            // direction -1, qty 3 gives after 0.
            async Task<TransactionEntity> CreateTransaction(int openInterest, int orderQty, PositionType positionType)
            {
                var commission = (await _instrumentService.GetCommissionAsync(order.Symbol, marketPrice, orderQty, cancellationToken));
                var tax = (await _instrumentService.GetTradingTaxAsync(order.Symbol, marketPrice, orderQty, order.Bs, cancellationToken: cancellationToken));
                return isSimulated
                    ? TransactionEntity.CreateFromSimulatedOrder(order.StrategyId, order.Symbol, marketPrice, commission, tax, order.CreatedDatetime, orderQty, order.Bs, positionType)
                    : TransactionEntity.Create(order.StrategyId, order.Id, order.Symbol, marketPrice, commission, tax, orderQty, order.Bs, positionType, Position.From(openInterest), Position.From(openInterest + orderDirection * orderQty), order.OrderType);
            }

            // openInterest == 0 is checked separately because Math.Sign(0) is 0 and would never
            // match an order direction of 1 or -1.
            if (orderDirection == oldOpenInterestSign || openInterest == 0)
            {
                transactions.Add(await CreateTransaction(openInterest, order.Qty, PositionType.Open));
            }
            else if (finalPosition == 0 || finalPositionSign == oldOpenInterestSign)
            {
                transactions.Add(await CreateTransaction(openInterest, order.Qty, PositionType.Close));
            }
            else
            {
                // The first part closes the whole old position, so the absolute open interest is
                // used as its quantity.
                transactions.Add(await CreateTransaction(openInterest, Math.Abs(openInterest), PositionType.Close));
                // Resetting to zero makes the second transaction record a position before of 0 and
                // an after of direction times the remainder, e.g. 0 to -2.
                openInterest = 0;
                // The remainder is the absolute final position, e.g. 2 when a sell of 5 meets a
                // long of 3.
                transactions.Add(await CreateTransaction(openInterest, Math.Abs(finalPosition), PositionType.Open));
            }
            return transactions;
        }

        /// <summary>
        /// Replays orders in list order, tracking total open interest so each order is split
        /// correctly against the ones before it. Once an order created at or after onlineDatetime
        /// arrives while the simulated position is flat, every later transaction is marked
        /// non-simulated. Example: buy 1, sell 1 before the online time, then buy 1 after it: the
        /// simulated net is 0 when the third order comes, so it is flagged online and all three
        /// orders' transactions are returned.
        /// </summary>
        [AllowAnonymous]
        public async Task<List<TransactionEntity>> CreateFromSimulatedInternalOrders(List<InternalOrderEntity> orders, DateTime onlineDatetime, CancellationToken cancellationToken = default)
        {
            var transactions = new List<TransactionEntity>();
            var simulatedOpenInterest = 0;
            var overallOpenInterest = 0;
            var onlineFlag = false;
            foreach (var order in orders)
            {
                // The flag only switches on at a flat simulated position and is never reset, so
                // every order after the switch counts as online.
                if (order.CreatedDatetime >= onlineDatetime && simulatedOpenInterest == 0)
                {
                    onlineFlag = true;
                }
                // Passing false forces each order to be priced at its own stored price rather than
                // a live quote.
                var orderTransactions = await CreateFromInternalOrder(order, overallOpenInterest, false, cancellationToken);

                if (onlineFlag)
                {
                    orderTransactions.ForEach(t => t.SetSimulated(false));
                }
                else
                {
                    // Only orders before the switch build up the simulated position; after the
                    // switch it stays fixed.
                    simulatedOpenInterest += order.Qty * order.Bs.PositionSign;
                }
                transactions.AddRange(orderTransactions);
                // Updated after the transactions are created, so each order is split against the
                // position left by the previous orders.
                overallOpenInterest += order.Qty * order.Bs.PositionSign;
            }
            // When the pre-online orders leave a nonzero simulated position, nothing is returned
            // at all.
            return simulatedOpenInterest == 0 ? transactions : [];
        }

        /// <summary>
        /// Grouping by the constant 1 puts all of the strategy's transactions into one group so
        /// first, last and earliest non-simulated can be picked in a single query. The list holds
        /// up to three entries in the order first, last, online, and the same transaction can
        /// appear more than once, e.g. a lone non-simulated transaction appears three times.
        /// </summary>
        [AllowAnonymous]
        public async Task<List<TransactionEntity>> GetTransactionsSummaryForStrategyAsync(StrategyId strategyId, CancellationToken cancellationToken = default)
        {
            var result = await _unitOfWork.TransactionRepository.GetQueryable()
                .Where(t => t.StrategyId == strategyId)
                .GroupBy(t => 1)
                .Select(g => new
                {
                    FirstTransaction = g.OrderBy(t => t.Datetime).FirstOrDefault(),
                    LastTransaction = g.OrderByDescending(t => t.Datetime).FirstOrDefault(),
                    OnlineTransaction = g.OrderBy(t => t.Datetime).Where(t => !t.Simulated).FirstOrDefault()
                })
                .FirstOrDefaultAsync(cancellationToken);

            var transactions = new List<TransactionEntity>();

            // No transactions for the strategy means no group, so an empty list is returned.
            if (result == null)
            {
                return transactions;
            }

            if (result.FirstTransaction != default)
            {
                transactions.Add(result.FirstTransaction);
            }

            if (result.LastTransaction != default)
            {
                transactions.Add(result.LastTransaction);
            }

            if (result.OnlineTransaction != default)
            {
                transactions.Add(result.OnlineTransaction);
            }

            return transactions;
        }

        /// <summary>
        /// Same selection as the single-strategy summary, but grouped by strategy id in one query.
        /// Strategies with no transactions get no key in the dictionary, so callers must not assume
        /// every requested id is present.
        /// </summary>
        [AllowAnonymous]
        public async Task<Dictionary<StrategyId, List<TransactionEntity>>> GetTransactionsSummaryForStrategiesAsync(List<StrategyId> strategyIds, CancellationToken cancellationToken = default)
        {
            var result = await _unitOfWork.TransactionRepository.GetQueryable()
                .Where(t => strategyIds.Contains(t.StrategyId))
                .GroupBy(t => t.StrategyId)
                .Select(g => new
                {
                    StrategyId = g.Key,
                    FirstTransaction = g.OrderBy(t => t.Datetime).FirstOrDefault(),
                    LastTransaction = g.OrderByDescending(t => t.Datetime).FirstOrDefault(),
                    OnlineTransaction = g.OrderBy(t => t.Datetime).Where(t => !t.Simulated).FirstOrDefault()
                })
                .ToListAsync(cancellationToken);

            var transactions = new Dictionary<StrategyId, List<TransactionEntity>>();

            foreach (var item in result)
            {
                var list = new List<TransactionEntity>();

                if (item.FirstTransaction != default)
                {
                    list.Add(item.FirstTransaction);
                }

                if (item.LastTransaction != default)
                {
                    list.Add(item.LastTransaction);
                }

                if (item.OnlineTransaction != default)
                {
                    list.Add(item.OnlineTransaction);
                }

                // Keys come from the grouping, so each strategy id is assigned once.
                transactions[item.StrategyId] = list;
            }

            return transactions;
        }

        /// <summary>
        /// Nets quantities per symbol and strategy, buys positive and sells negative, over
        /// transactions whose archivedGroupId is -1, and returns only nonzero nets. Example: buy 3
        /// and sell 1 give qty 2; buy 2 and sell 2 give no row. An empty strategyId makes the query
        /// cover every strategy.
        /// </summary>
        [AllowAnonymous]
        public async Task<List<OpenInterest>> GetOpenInterestsAsync(Maybe<StrategyId> strategyId, CancellationToken cancellationToken = default)
        {
            if (_unitOfWork.IsNpgsql)
            {
                // PostgreSQL needs the mixed-case column names in double quotes; the SQL Server
                // text below uses them bare but is otherwise the same query.
                var query = @"
                    WITH bs_diff AS (
                        SELECT symbol, ""strategyId"", SUM(
                            CASE WHEN bs = 'B' THEN qty
                                 WHEN bs = 'S' THEN -qty END
                        ) AS diff
                        FROM public.transaction
                        WHERE ""archivedGroupId"" = -1
                            AND (@strategyId IS NULL OR ""strategyId"" = @strategyId)
                        GROUP BY symbol, ""strategyId""
                    )

                    SELECT symbol, ""strategyId"", diff AS qty
                    FROM bs_diff
                    WHERE diff <> 0;
                ";

                // DBNull.Value makes "@strategyId IS NULL" true, so one statement serves both one
                // strategy and all strategies.
                var param = strategyId.HasValue ? (object)strategyId.Value.Value : DBNull.Value;
                var parameters = new Npgsql.NpgsqlParameter[]
                {
                    new("@strategyId", param),
                };

                return await _unitOfWork.TransactionRepository.ListAsync<OpenInterest>(query, parameters, cancellationToken);
            }
            else
            {
                var query = @"
                    WITH bs_diff AS (
                        SELECT symbol, strategyId, SUM(
                            CASE WHEN bs = 'B' THEN qty
                                 WHEN bs = 'S' THEN -qty END
                        ) AS diff
                        FROM [dbo].[transaction]
                        WHERE archivedGroupId = -1
                            AND (@strategyId IS NULL OR strategyId = @strategyId)
                        GROUP BY symbol, strategyId
                    )

                    SELECT symbol, strategyId, diff AS qty
                    FROM bs_diff
                    WHERE diff <> 0;
                ";

                // SqlInt32.Null keeps the parameter typed as an integer while still making the IS
                // NULL test true.
                var param = strategyId.HasValue ? (System.Data.SqlTypes.SqlInt32)strategyId.Value.Value : System.Data.SqlTypes.SqlInt32.Null;
                var parameters = new Microsoft.Data.SqlClient.SqlParameter[]
                {
                    new("@strategyId", param),
                };

                return await _unitOfWork.TransactionRepository.ListAsync<OpenInterest>(query, parameters, cancellationToken);
            }
        }

        /// <summary>
        /// Same netting as GetOpenInterestsAsync, fixed to one strategy and symbol, so the query
        /// returns at most one row. A flat position returns no row because of the "diff &lt;&gt; 0"
        /// filter, so the result is wrapped from FirstOrDefault instead of read directly.
        /// </summary>
        [AllowAnonymous]
        public async Task<Maybe<OpenInterest>> GetOpenInterestAsync(StrategyId strategyId, Symbol symbol, CancellationToken cancellationToken = default)
        {
            if (_unitOfWork.IsNpgsql)
            {
                var query = @"
                    WITH bs_diff AS (
                        SELECT symbol, ""strategyId"", SUM(
                            CASE WHEN bs = 'B' THEN qty
                                 WHEN bs = 'S' THEN -qty END
                        ) AS diff
                        FROM public.transaction
                        WHERE ""archivedGroupId"" = -1
                            AND ""strategyId"" = @strategyId
                            AND symbol = @symbol
                        GROUP BY symbol, ""strategyId""
                    )

                    SELECT symbol, ""strategyId"", diff AS qty
                    FROM bs_diff
                    WHERE diff <> 0;
                ";

                var parameters = new Npgsql.NpgsqlParameter[]
                {
                    new("@strategyId", strategyId.Value),
                    new("@symbol", symbol.Value),
                };

                return Maybe<OpenInterest>.With((await _unitOfWork.TransactionRepository.ListAsync<OpenInterest>(query, parameters, cancellationToken)).FirstOrDefault());
            }
            else
            {
                var query = @"
                    WITH bs_diff AS (
                        SELECT symbol, strategyId, SUM(
                            CASE WHEN bs = 'B' THEN qty
                                 WHEN bs = 'S' THEN -qty END
                        ) AS diff
                        FROM [dbo].[transaction]
                        WHERE archivedGroupId = -1
                            AND strategyId = @strategyId
                            AND symbol = @symbol
                        GROUP BY symbol, strategyId
                    )

                    SELECT symbol, strategyId, diff AS qty
                    FROM bs_diff
                    WHERE diff <> 0;
                ";

                var parameters = new Microsoft.Data.SqlClient.SqlParameter[]
                {
                    new("@strategyId", strategyId.Value),
                    new("@symbol", symbol.Value),
                };

                return Maybe<OpenInterest>.With((await _unitOfWork.TransactionRepository.ListAsync<OpenInterest>(query, parameters, cancellationToken)).FirstOrDefault());
            }
        }
        /// <summary>
        /// Splits the strategy's unarchived, non-simulated transactions for one symbol, up to and
        /// including transactionId, into groups that each bring the position back to zero, and
        /// numbers them after the strategy's highest existing group. Example: ids 1 buy 2, 2 sell
        /// 2, 3 buy 1 with no prior groups give group 1 = [1, 2] at position 0 and group 2 = [3]
        /// holding the leftover.
        /// </summary>
        [AllowAnonymous]
        public async Task ArchiveTransactionsAsync(StrategyId strategyId, Symbol symbol, TransactionId transactionId, CancellationToken cancellationToken = default)
        {
            // The highest ArchivedGroupId over all of the strategy's transactions, not just this
            // symbol's, so group numbers do not collide across symbols.
            var lastArchivedTransaction = await _unitOfWork.TransactionRepository.GetQueryable()
                .Where(t => t.StrategyId == strategyId && t.Datetime <= DateTimeWrapper.MaxValue)
                .OrderByDescending(t => t.ArchivedGroupId)
                .FirstOrDefaultAsync(cancellationToken);

            // New group numbers continue after the strategy's highest ArchivedGroupId. When the
            // strategy has no archived transaction, numbering starts at 1.
            var groupId = Math.Max(lastArchivedTransaction?.ArchivedGroupId ?? 0, 0) + 1;

            // Ordering by id fixes the sequence the running position is summed in; only the id,
            // quantity and side are loaded since nothing else is needed.
            var unarchivedTransactions = await _unitOfWork.TransactionRepository.GetQueryable()
                .Where(t => t.StrategyId == strategyId && t.ArchivedGroupId == -1 && t.Symbol == symbol && t.Id <= transactionId && t.Simulated == false)
                .Select(t => new
                {
                    t.Id,
                    t.Qty,
                    t.Bs
                })
                .OrderBy(t => t.Id)
                .ToListAsync(cancellationToken);

            // Maps each new group number to the position stored with it and the ids that belong to
            // it.
            var groupMap = new Dictionary<int, (int Position, List<TransactionId> Ids)>();
            var processedTransactions = new List<TransactionId>();
            var position = Position.From(0);
            var positionSign = 0;

            // Stores the current batch under the next group number, then post-increments so the
            // following group gets a fresh number. A new list replaces the old one rather than
            // clearing it, because the old list is now held in the map.
            void ArchiveTransactions()
            {
                // For groups closed at zero the stored position is 0; for the trailing group it is
                // the running position times the sign of its last transaction.
                groupMap[groupId++] = (position.Value * positionSign, processedTransactions);
                processedTransactions = new List<TransactionId>();
                position = Position.From(0);
            }

            foreach (var t in unarchivedTransactions)
            {
                positionSign = t.Bs.PositionSign;
                position = Position.From(position.Value + t.Qty * positionSign);
                processedTransactions.Add(t.Id);
                // The running position returning to zero ends a group, e.g. +2 then -2.
                if (position.Value == 0)
                {
                    ArchiveTransactions();
                }
            }
            // Transactions still open after the loop form one more group.
            if (position.Value != 0)
            {
                ArchiveTransactions();
            }

            foreach (var g in groupMap)
            {
                // Each group carries its own transaction ids; a group left open is not archived.
                await _unitOfWork.TransactionRepository.ArchiveAsync(strategyId, symbol, g.Value.Position, g.Key, g.Value.Ids, cancellationToken);
            }
        }

        /// <summary>
        /// Lists the distinct symbols the strategy traded within the date window after the wrapper
        /// converts default bounds.
        /// </summary>
        [AllowAnonymous]
        public async Task<IEnumerable<Symbol>> GetUniqueSymbolsAsync(StrategyId strategyId, DateTime datetimeGte = default, DateTime datetimeLte = default, CancellationToken cancellationToken = default)
        {
            // Handle null datetime values
            datetimeGte = DateTimeWrapper.HandleDatetimeGte(datetimeGte);
            datetimeLte = DateTimeWrapper.HandleDatetimeLte(datetimeLte);

            return await _unitOfWork.TransactionRepository.GetQueryable()
                .Where(t => t.StrategyId == strategyId && t.Datetime >= datetimeGte && t.Datetime <= datetimeLte)
                .Select(t => t.Symbol)
                .Distinct()
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Builds trades for one symbol, including archived transactions, and keeps those whose
        /// close time falls in the window. With includeCumulativePnl the load starts from the
        /// earliest time so the running total includes earlier trades. Example: trade PnLs 10
        /// (before the window), 5 and -3 give cumulative values 15 and 12 on the two trades
        /// returned.
        /// </summary>
        [AllowAnonymous]
        public async Task<IEnumerable<Trade>> GetTradesAsync(StrategyId strategyId, Symbol symbol, DateTime datetimeGte = default, DateTime datetimeLte = default, bool includeSimulated = true, bool includeCumulativePnl = false, CancellationToken cancellationToken = default)
        {
            // Convert default/null values to appropriate sentinel values
            datetimeGte = DateTimeWrapper.HandleDatetimeGte(datetimeGte);
            datetimeLte = DateTimeWrapper.HandleDatetimeLte(datetimeLte);

            // The instrument supplies big point value, slippage and exchange rate; its Value is
            // read without a check in GenerateTrades.
            var instrument = await _instrumentService.GetBySymbolAsync(symbol, true, cancellationToken);
            List<TransactionEntity> transactions;

            if (includeCumulativePnl)
            {
                transactions = await ListAsync(strategyId, [symbol], DateTimeWrapper.MinValue, datetimeLte, true, includeSimulated, cancellationToken);
            }
            else
            {
                transactions = await ListAsync(strategyId, [symbol], datetimeGte, datetimeLte, true, includeSimulated, cancellationToken);
            }

            // Opens and closes are matched by GenerateTrades in the order ListAsync returns them.
            var openTransactions = transactions.Where(x => x.PositionType == PositionType.Open);
            var closeTransactions = transactions.Where(x => x.PositionType == PositionType.Close);

            // ToList materializes the trades so the cumulative PnL set on them in the loop below
            // is kept in the returned objects.
            var trades = GenerateTrades(instrument.Value, openTransactions, closeTransactions).ToList();

            if (includeCumulativePnl)
            {
                // Calculate cumulative PnL from all transactions
                decimal cumulativePnl = 0;
                // The running total follows the order GenerateTrades yields trades, which is the
                // order of the close transactions.
                foreach (var trade in trades)
                {
                    cumulativePnl += trade.Pnl;
                    trade.CumulativePnl = cumulativePnl;
                }
            }

            // The date filter runs last, so cumulative values already include trades from before
            // the window.
            return trades.Where(x => x.ClosePositionDatetime >= datetimeGte && x.ClosePositionDatetime <= datetimeLte);
        }

        /// <summary>
        /// Builds trades for every symbol of a strategy, one symbol per parallel task, then orders
        /// them by close time. Symbols with no matching instrument or no close transaction produce
        /// no trades. Cumulative PnL, if requested, is summed across all symbols in close-time
        /// order from the start of history, and only trades closing inside the window are returned.
        /// </summary>
        [AllowAnonymous]
        public async Task<IEnumerable<Trade>> GetTradesAsync(StrategyId strategyId, DateTime datetimeGte = default, DateTime datetimeLte = default, bool includeSimulated = true, bool includeCumulativePnl = false, CancellationToken cancellationToken = default)
        {
            // Convert default/null values to appropriate sentinel values
            datetimeGte = DateTimeWrapper.HandleDatetimeGte(datetimeGte);
            datetimeLte = DateTimeWrapper.HandleDatetimeLte(datetimeLte);

            List<TransactionEntity> transactions;
            if (includeCumulativePnl)
            {
                transactions = await ListAsync(strategyId, DateTimeWrapper.MinValue, datetimeLte, true, includeSimulated, cancellationToken);
            }
            else
            {
                transactions = await ListAsync(strategyId, datetimeGte, datetimeLte, true, includeSimulated, cancellationToken);
            }
            // Symbols in order of first appearance; this is both the batch lookup key set and the
            // list the parallel loop walks.
            var uniqueSymbols = transactions.DistinctBy(x => x.Symbol).Select(x => x.Symbol);
            // Instruments come back keyed by symbol root, hence the lookup by symbol.Root below.
            var instruments = await _instrumentService.GetBySymbolsAsync(uniqueSymbols, true, cancellationToken);

            // Parallel tasks add trades concurrently, so a thread-safe bag collects them; its
            // order is arbitrary.
            var tradeBags = new ConcurrentBag<Trade>();
            Parallel.ForEach(uniqueSymbols, symbol =>
            {
                if (instruments.GetValueOrDefault(symbol.Root) is InstrumentEntity instrument)
                {
                    // Each task only reads the shared transaction list, filtering it to its own
                    // symbol.
                    var symbolTransactions = transactions.Where(x => x.Symbol == symbol);
                    var openTransactions = symbolTransactions.Where(x => x.PositionType == PositionType.Open);
                    var closeTransactions = symbolTransactions.Where(x => x.PositionType == PositionType.Close);

                    if (closeTransactions.Any())
                    {
                        var trades = GenerateTrades(instrument, openTransactions, closeTransactions);
                        foreach (var trade in trades)
                        {
                            tradeBags.Add(trade);
                        }
                    }
                }
            });

            // Sorting by close time restores a stable timeline out of the unordered bag before the
            // running totals are set.
            var trades = tradeBags.OrderBy(x => x.ClosePositionDatetime);

            if (includeCumulativePnl)
            {
                // Calculate cumulative PnL from all transactions
                decimal cumulativePnl = 0;
                foreach (var trade in trades)
                {
                    cumulativePnl += trade.Pnl;
                    trade.CumulativePnl = cumulativePnl;
                }
            }

            return trades.Where(x => x.ClosePositionDatetime >= datetimeGte && x.ClosePositionDatetime <= datetimeLte);
        }

        /// <summary>
        /// Matches closes to opens first-in, first-out at one-unit granularity. Every open is split
        /// into Qty lots carrying its time, price, side and per-unit commission and tax; each close
        /// takes that many lots off the front of the queue. Example, long 2 lots at 100 and 102
        /// closed at 105: qty 2, signed sum 202, PnL points 210 - 202 = 8. Short the same lots and
        /// close at 95: qty -2, signed sum -202, points -190 + 202 = 12.
        /// </summary>
        private static IEnumerable<Trade> GenerateTrades(InstrumentEntity instrument, IEnumerable<TransactionEntity> openTransactions, IEnumerable<TransactionEntity> closeTransactions)
        {
            var openLotQueue = new Queue<TradeLotDetail>();
            foreach (var transaction in openTransactions)
            {
                var sign = transaction.Bs.PositionSign;
                // Per-unit costs are rounded to whole units with decimal Math.Round's default
                // to-even rule, e.g. commission 50 over 3 lots gives 16.67, rounded to 17 per lot.
                var commission = Math.Round(transaction.Commission.Value / transaction.Qty);
                var tax = Math.Round(transaction.Tax.Value / transaction.Qty);
                for (int i = 0; i < transaction.Qty; ++i)
                {
                    openLotQueue.Enqueue(new TradeLotDetail(transaction.Datetime, transaction.Price, sign, commission, tax));
                }
            }

            var exchangeRate = instrument.Currency.ExchangeRate;
            var bigPointValue = instrument.BigPointValue;

            foreach (var closeTransaction in closeTransactions)
            {
                // A close larger than the lots left throws, before any lot is taken off the queue.
                if (openLotQueue.Count < closeTransaction.Qty)
                {
                    throw new InvalidOperationException($"Strategy {openTransactions.First().StrategyId.Value} generate symbol {openTransactions.First().Symbol.Value} not enough open positions to close");
                }

                var closeLotList = new List<TradeLotDetail>(closeTransaction.Qty);
                for (int i = 0; i < closeTransaction.Qty; ++i)
                {
                    closeLotList.Add(openLotQueue.Dequeue());
                }

                var openPositionDatetime = closeLotList.First().DateTime;
                var openPositionAveragePrice = Math.Round(closeLotList.Average(x => x.Price), 2);
                // Each lot is built with its open's position sign, so the sum gives the signed
                // size, e.g. +2 for two buy lots.
                var openPositionQty = closeLotList.Sum(x => x.Qty);
                // Signing the price sum lets one formula serve both sides: quantity times close
                // price minus this sum.
                var openPositionSumPrice = closeLotList.Sum(x => x.Price) * Math.Sign(openPositionQty);
                // The close transaction's own commission and tax are added whole to the per-lot
                // opening costs.
                var openPositionCommission = closeTransaction.Commission.Value + closeLotList.Sum(x => x.Commission);
                var openPositionTax = closeTransaction.Tax.Value + closeLotList.Sum(x => x.Tax);

                var closePositionQty = openPositionQty * -1;
                var pnlPoints = openPositionQty * closeTransaction.Price - openPositionSumPrice;
                // Slippage is charged on both legs of every unit, e.g. 2 units, slippage 1, big
                // point value 200 give 800 plus commission and tax.
                var tradingCost = Math.Abs(openPositionQty) * 2 * instrument.SlippagePoint!.Value * bigPointValue + openPositionCommission + openPositionTax;
                // Points are converted to money with the big point value before subtracting costs;
                // the exchange rate is applied afterwards.
                var pnl = pnlPoints * bigPointValue - tradingCost;

                yield return new Trade
                {
                    Symbol = closeTransaction.Symbol.Value,
                    OpenPositionDatetime = openPositionDatetime,
                    ClosePositionDatetime = closeTransaction.Datetime,
                    OpenPositionAveragePrice = openPositionAveragePrice,
                    OpenPositionQty = openPositionQty,
                    ClosePositionAveragePrice = closeTransaction.Price,
                    ClosePositionQty = closePositionQty,
                    PnlPoints = pnlPoints,
                    TradingCost = tradingCost * exchangeRate,
                    Pnl = Math.Round(pnl * exchangeRate, 2),
                    Simulated = closeTransaction.Simulated,
                };
            }
        }

        /// <summary>
        /// Loads a strategy's transactions for the given symbols. With includeArchived the date
        /// bounds are turned into a range of archive group ids; without it both bounds are -1, the
        /// group id of unarchived transactions. The dates are used only to pick that range, which
        /// is passed to the specification along with both flags.
        /// </summary>
        [AllowAnonymous]
        public async Task<List<TransactionEntity>> ListAsync(StrategyId strategyId, IEnumerable<Symbol> symbols, DateTime datetimeGte, DateTime datetimeLte, bool includeArchived, bool includeSimulated, CancellationToken cancellationToken = default)
        {
            int archivedGroupIdGte;
            int archivedGroupIdLte;

            if (includeArchived)
            {
                (archivedGroupIdGte, archivedGroupIdLte) = await GetGroupIdRangeAsync(strategyId, datetimeGte, datetimeLte, cancellationToken);
            }
            else
            {
                (archivedGroupIdGte, archivedGroupIdLte) = (-1, -1);
            }

            return await _unitOfWork.TransactionRepository.ListAsync(new ListTransactionsWithSymbolsSpecification(strategyId, symbols, archivedGroupIdGte, archivedGroupIdLte, includeSimulated, includeArchived), cancellationToken);
        }

        /// <summary>
        /// Same as the symbol-filtered overload, but over every symbol of the strategy.
        /// </summary>
        [AllowAnonymous]
        public async Task<List<TransactionEntity>> ListAsync(StrategyId strategyId, DateTime datetimeGte, DateTime datetimeLte, bool includeArchived, bool includeSimulated, CancellationToken cancellationToken = default)
        {
            int archivedGroupIdGte;
            int archivedGroupIdLte;

            if (includeArchived)
            {
                (archivedGroupIdGte, archivedGroupIdLte) = await GetGroupIdRangeAsync(strategyId, datetimeGte, datetimeLte, cancellationToken);
            }
            else
            {
                (archivedGroupIdGte, archivedGroupIdLte) = (-1, -1);
            }

            return await _unitOfWork.TransactionRepository.ListAsync(new ListTransactionsSpecification(strategyId, archivedGroupIdGte, archivedGroupIdLte, includeSimulated, includeArchived), cancellationToken);
        }

        /// <summary>
        /// Looks up the archived transaction that the first-archived specification finds from
        /// datetimeGte and the one the last-archived specification finds up to datetimeLte, and
        /// returns their group ids as a range. A missing end leaves that side open: 1 at the low
        /// end, since ArchiveTransactionsAsync numbers groups from 1, and int.MaxValue at the high
        /// end.
        /// </summary>
        private async Task<(int archivedGroupIdGte, int archivedGroupIdLte)> GetGroupIdRangeAsync(StrategyId strategyId, DateTime datetimeGte, DateTime datetimeLte, CancellationToken cancellationToken = default)
        {
            var firstArchivedTransactionSpecification = new GetFirstArchivedTransactionSpecification(strategyId, datetimeGte);
            var firstArchivedTransaction = await _unitOfWork.TransactionRepository.FirstOrDefaultAsync(firstArchivedTransactionSpecification, cancellationToken);

            var lastArchivedTransactionSpecification = new GetLastArchivedTransactionSpecification(strategyId, datetimeLte);
            var lastArchivedTransaction = await _unitOfWork.TransactionRepository.FirstOrDefaultAsync(lastArchivedTransactionSpecification, cancellationToken);

            var archivedGroupIdGte = firstArchivedTransaction.HasValue ? firstArchivedTransaction.Value.ArchivedGroupId : 1;
            var archivedGroupIdLte = lastArchivedTransaction.HasValue ? lastArchivedTransaction.Value.ArchivedGroupId : int.MaxValue;

            return (archivedGroupIdGte, archivedGroupIdLte);
        }

        /// <summary>
        /// Values each open position of a strategy against live prices. The open interest gives the
        /// signed size; the unarchived, non-simulated open transactions give the entry prices,
        /// taking the newest |qty| units. Example: long 2 with open units at 100 and 104, quote
        /// 110, big point value 50, rate 1: sum 204, profit (220 - 204) × 50 = 800. Symbols whose
        /// stored opens have fewer units than the position are left out.
        /// </summary>
        [AllowAnonymous]
        public async Task<List<PositionDetail>> ListPositionDetails(StrategyId strategyId, CancellationToken cancellationToken = default)
        {
            var openInterests = await GetOpenInterestsAsync(strategyId.ToMaybe(), cancellationToken);
            var symbols = openInterests.Select(x => Symbol.From(x.Symbol).Value).ToList();
            // All plain quotes are fetched in one batch; combination options fetch their two legs
            // separately inside the loop.
            var quotes = await _quoteProvider.GetRealtimeQuotes(symbols);
            // Both flags are false, so only unarchived, non-simulated transactions are loaded,
            // matching what the open interest queries net.
            var transactions = await ListAsync(strategyId, DateTime.MinValue, DateTime.MaxValue, false, false, cancellationToken);
            var positionDetails = new List<PositionDetail>();

            foreach (var oi in openInterests)
            {
                var oiSymbol = Symbol.From(oi.Symbol).Value;
                var instrument = await _instrumentService.GetBySymbolAsync(oiSymbol, true, cancellationToken);
                // Without an instrument, a big point value and exchange rate of 1 keep the profit
                // in raw price points.
                var bigPointValue = instrument.HasValue ? instrument.Value.BigPointValue : 1M;
                var exchangeRate = instrument.HasValue ? instrument.Value.Currency.ExchangeRate : 1M;

                var symbolTransactions = transactions.Where(x => x.Symbol == oiSymbol);
                var openTransactions = symbolTransactions.Where(x => x.PositionType == PositionType.Open);

                var openPrices = new List<decimal>();

                foreach (var t in openTransactions)
                {
                    // Expands each open into one price per unit so the newest units can be taken
                    // below.
                    openPrices.AddRange(Enumerable.Repeat(t.Price, t.Qty).ToList());
                }

                if (openPrices.Count >= Math.Abs(oi.Qty))
                {
                    openPrices = openPrices.TakeLast(Math.Abs(oi.Qty)).ToList();
                    var openPositionAveragePrice = Math.Round(openPrices.Average(), 2);
                    // Signed like in GenerateTrades, so qty × close minus this sum is the profit
                    // in points for either side.
                    var openPositionSumPrice = openPrices.Sum() * Math.Sign(oi.Qty);

                    if (ProductType.FromSymbol(oiSymbol) == ProductType.CombinationOptions)
                    {
                        // The combination is built with the side of the held position, buy when
                        // long and sell when short.
                        var combinationOption = CombinationOption.From(oiSymbol, oi.Qty > 0 ? OrderBs.Buy : OrderBs.Sell).Value;
                        var symbol1Quote = await _quoteProvider.GetRealtimeQuote(combinationOption.Symbol1);
                        var symbol2Quote = await _quoteProvider.GetRealtimeQuote(combinationOption.Symbol2);

                        decimal? closePrice = null;

                        // Price and profit stay null unless both leg quotes are present.
                        if (symbol1Quote != null && symbol2Quote != null)
                        {
                            combinationOption.Price1 = symbol1Quote.Close;
                            combinationOption.Price2 = symbol2Quote.Close;
                            closePrice = combinationOption.CalculateCombinationPrice();
                        }

                        var profit = closePrice.HasValue ? ((oi.Qty * closePrice.Value - openPositionSumPrice) * bigPointValue) * exchangeRate : (decimal?)null;
                        // Combinations are dated by their last opening transaction, while other
                        // symbols use their last transaction of any type.
                        var lastTransactionDatetime = openTransactions.Last().Datetime;
                        var positionDetail = new PositionDetail(oiSymbol, oi.Qty, openPositionAveragePrice, closePrice, profit.HasValue ? Math.Round(profit.Value, 2) : null, lastTransactionDatetime);
                        positionDetails.Add(positionDetail);
                    }
                    else
                    {
                        // Quotes are matched on the raw symbol string; no quote leaves close price
                        // and profit null.
                        var quote = quotes.FirstOrDefault(x => x.Symbol == oi.Symbol);
                        var profit = quote != null ? ((oi.Qty * quote.Close - openPositionSumPrice) * bigPointValue) * exchangeRate : (decimal?)null;
                        var datetime = symbolTransactions.Last().Datetime;
                        var positionDetail = new PositionDetail(oiSymbol, oi.Qty, openPositionAveragePrice, quote?.Close, profit.HasValue ? Math.Round(profit.Value, 2) : null, datetime);
                        positionDetails.Add(positionDetail);
                    }
                }
            }

            return positionDetails;
        }
    }
}
