/*
 * Drives the running program end to end through the fixture shared by ProgramCollection: each test
 * makes its own strategy under a unique name for account test001, seeds fills by import or by a
 * Betamatrix or Mdbs restore, then reads them back through named queries and checks counts, prices
 * and profit figures. Ok gives the JSON of a call that succeeds and Error the message of one that
 * fails; Send gives the status and JSON without judging them. Run starts a job, and With hands Run
 * a fixture with overridden settings. Every time is an offset from one captured instant, so each
 * list's default window still covers the rows.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using StrategyCenter.Core.Domain.Jobs;

namespace StrategyCenter.Tests;

/// <summary>
/// History uploads and restores, the read side (transactions, positions, statements, portfolios,
/// overviews) and the jobs that recompute or police them.
/// </summary>
[Collection(nameof(ProgramCollection))]
public sealed class HistoryAndReportsTests(ProgramFixture program)
{
    /// <summary>
    /// Now is captured once, when the class is first used, so every test's times are offsets from
    /// the same instant.
    /// </summary>
    private const string Symbol = "TX-2612";
    private static readonly DateTime Now = DateTime.UtcNow;

    /// <summary>
    /// Imports TX-2612 fills of test001's strategy: a simulated round trip (buy 1 at 20000, sell at
    /// 19900: a loss) then, after going online, a live one (buy 2 at 20000, sell at 20300: a gain),
    /// all within the last hours, so every list's default window covers them.
    /// </summary>
    private async Task<int> ImportedStrategy(string name)
    {
        var id = await program.NewStrategy(ProgramFixture.Unique(name));
        await Import(id, Now.AddHours(-3),
            (1, 20000m, Now.AddHours(-5)), (-1, 19900m, Now.AddHours(-4)),
            (2, 20000m, Now.AddHours(-2)), (-2, 20300m, Now.AddHours(-1)));
        return id;
    }

    /// <summary>
    /// Each row becomes an internal order on Symbol with a signed qty; rows dated before online are
    /// expected to come back marked simulated.
    /// </summary>
    private Task<JsonNode> Import(int strategyId, DateTime online, params (int Qty, decimal Price, DateTime At)[] rows) =>
        program.Ok("ImportTransactionsCommand", new
        {
            account = "test001", strategyId, onlineDatetime = online, hasWritePermission = true,
            internalOrders = rows.Select(r => new { symbol = Symbol, price = r.Price, qty = r.Qty, datetime = r.At }),
        });

    /// <summary>
    /// Paged queries wrap their rows in a data array beside totalCount; exports and portfolio lists
    /// return a bare array and are read with AsArray.
    /// </summary>
    private static JsonArray Data(JsonNode page) => page["data"]!.AsArray();

    [Fact]
    public async Task Transactions_list_leaves_out_simulated_rows_unless_asked_and_export_gives_them_all()
    {
        var id = await ImportedStrategy("list");

        // Without includedSimulated only the two fills after the online time count; with it all
        // four do.
        var live = await program.Ok("ListTransactionsQuery", new { account = "test001", strategyId = id, hasReadPermission = true });
        Assert.Equal(2, live["totalCount"]!.GetValue<int>());
        Assert.All(Data(live), t => Assert.False(t!["simulated"]!.GetValue<bool>()));
        var all = await program.Ok("ListTransactionsQuery", new { account = "test001", strategyId = id, includedSimulated = true, hasReadPermission = true });
        Assert.Equal(4, all["totalCount"]!.GetValue<int>());

        // Sorted desc the newest fill comes first, so prices run 20300, 20000, 19900, 20000, the
        // reverse of the import order.
        var export = await program.Ok("ExportTransactionsQuery", new { account = "test001", strategyId = id, includedSimulated = true, sortOrder = "desc", hasReadPermission = true });
        Assert.Equal(new[] { 20300m, 20000m, 19900m, 20000m }, export.AsArray().Select(t => t!["price"]!.GetValue<decimal>()));

        // An unknown strategy id fails with the same not-found message on the list and on the
        // export.
        Assert.StartsWith("無策略ID:「999999」", await program.Error("ListTransactionsQuery", new { account = "test001", strategyId = 999999, hasReadPermission = true }));
        Assert.StartsWith("無策略ID:「999999」", await program.Error("ExportTransactionsQuery", new { account = "test001", strategyId = 999999, hasReadPermission = true }));
    }

    [Fact]
    public async Task Import_writes_orders_transactions_round_trips_open_position_portfolio_and_overview_once()
    {
        var id = await program.NewStrategy(ProgramFixture.Unique("import"));
        // The fifth row, a buy of 1 at 20100, opens a position that is never closed.
        Assert.True((await Import(id, Now.AddHours(-3),
            (1, 20000m, Now.AddHours(-5)), (-1, 19900m, Now.AddHours(-4)),
            (2, 20000m, Now.AddHours(-2)), (-2, 20300m, Now.AddHours(-1)),
            (1, 20100m, Now.AddMinutes(-30)))).GetValue<bool>());

        var rows = (await program.Ok("ExportTransactionsQuery", new { account = "test001", strategyId = id, includedSimulated = true, hasReadPermission = true })).AsArray();
        // The two rows before the online time at −3 hours are simulated; the two round trips are
        // grouped as 1 and 2, and the open fill gets −1.
        Assert.Equal(new[] { true, true, false, false, false }, rows.Select(t => t!["simulated"]!.GetValue<bool>()));
        Assert.Equal(new[] { 1, 1, 2, 2, -1 }, rows.Select(t => t!["archivedGroupId"]!.GetValue<int>()));

        var logs = await program.Ok("ListPositionChangeLogsQuery", new { account = "test001", strategyId = id, hasReadPermission = true });
        // The single position log ends at 1 lot, the open fifth fill.
        Assert.Equal(1, Data(logs).Single()!["currentPosition"]!["value"]!.GetValue<int>());

        var portfolios = await program.Ok("ListStrategyPortfoliosQuery", new { account = "test001", strategyId = id, hasReadPermission = true });
        Assert.NotEmpty(portfolios.AsArray());
        var comparison = await program.Ok("PerformanceComparisonQuery", new { account = "test001", strategyId = id, hasReadPermission = true });
        // Each side holds exactly one closed round trip.
        Assert.Equal(1, comparison["simulatedTradeStatistic"]!["numOfTrades"]!.GetValue<int>());
        Assert.Equal(1, comparison["onlineTradeStatistic"]!["numOfTrades"]!.GetValue<int>());

        // A start one day back covers all five orders.
        var orders = await program.Ok("ListInternalOrdersQuery", new { account = "test001", strategyId = id, symbol = Symbol, datetimeGte = Now.AddDays(-1), hasReadPermission = true });
        Assert.Equal(5, orders["totalCount"]!.GetValue<int>());
        // A second import into a strategy that already has transactions is refused, so its data is
        // written only once.
        Assert.StartsWith($"策略ID:「{id}」已有交易紀錄", await program.Error("ImportTransactionsCommand", new
        {
            account = "test001", strategyId = id, onlineDatetime = Now, hasWritePermission = true,
            internalOrders = new[] { new { symbol = Symbol, price = 20000m, qty = 1, datetime = Now.AddHours(-1) } },
        }));
    }

    /// <summary>
    /// Gives the stand-in Betamatrix records for a new id (positions 1, -2, 0 in the last hours,
    /// then an unclosed 1) and restores them into the strategy.
    /// </summary>
    private async Task<(HttpStatusCode Status, JsonNode? Json)> RestoreBetamatrix(int strategyId)
    {
        // A random id keeps this call's records apart from those of other tests and runs.
        var betamatrixId = Random.Shared.Next(100000, 900000);
        // Times are written as text 8 hours ahead of UTC, less hoursAgo, so At(5) is five hours
        // ago on a UTC+8 clock.
        string At(int hoursAgo) => Now.AddHours(8 - hoursAgo).ToString("yyyy-MM-dd HH:mm:ss");
        (await program.Stub.PostAsJsonAsync($"/data/betamatrix/{betamatrixId}", new object[]
        {
            new { position = 1, price = 20000, createtime = At(5) },
            new { position = -2, price = 20100, createtime = At(4) },
            new { position = 0, price = 20000, createtime = At(3) },
            new { position = 1, price = 19900, createtime = At(2) },
        })).EnsureSuccessStatusCode();
        // Send does not assert success, which lets the failure case read the 400 status and its
        // message.
        return await program.Send("RestoreBetamatrixOrdersCommand", new { strategyId, betamatrixStrategyId = betamatrixId, symbol = Symbol, onlineDatetime = Now });
    }

    [Fact]
    public async Task Betamatrix_restore_stores_its_closed_records_as_simulated_orders_and_transactions()
    {
        var id = await program.NewStrategy(ProgramFixture.Unique("beta"));
        var (status, json) = await RestoreBetamatrix(id);
        // The reply's JSON goes into the message so a failed assertion shows what the server
        // answered.
        Assert.True(status == HttpStatusCode.OK && json!.GetValue<bool>(), json?.ToJsonString());

        var orders = await program.Ok("ListInternalOrdersQuery", new { account = "test001", strategyId = id, hasReadPermission = true });
        // In time order the orders move 1, 3 and 2 lots (0 to 1, 1 to −2, −2 to 0); the last
        // record, which leaves 1 lot open, adds no order.
        Assert.Equal(new[] { 1, 3, 2 }, Data(orders).OrderBy(o => o!["createdDatetime"]!.GetValue<DateTime>()).Select(o => o!["qty"]!.GetValue<int>()));
        var transactions = await program.Ok("ListTransactionsQuery", new { account = "test001", strategyId = id, includedSimulated = true, hasReadPermission = true });
        // Four transactions come from three orders, and all are simulated because every record
        // predates onlineDatetime = Now.
        Assert.Equal(4, transactions["totalCount"]!.GetValue<int>());
        Assert.All(Data(transactions), t => Assert.True(t!["simulated"]!.GetValue<bool>()));

        // Here 999999 is the strategy id, which does not exist, so the restore answers 400 with
        // the not-found message.
        var (missing, error) = await RestoreBetamatrix(999999);
        Assert.Equal(HttpStatusCode.BadRequest, missing);
        Assert.StartsWith("無策略ID:「999999」", error!["message"]!.GetValue<string>());
    }

    [Fact]
    public async Task Mdbs_restore_stores_orders_and_the_final_position_once()
    {
        var id = await program.NewStrategy(ProgramFixture.Unique("mdbs"));
        // netPosition is the position after each order, so the three orders buy 1, sell 1 and then
        // buy 2.
        var body = new
        {
            strategyId = id, onlineDatetime = Now.AddHours(-3),
            orders = new[]
            {
                new { contract = "TXF2612", datetime = Now.AddHours(-5), netPosition = 1, price = 20005m },
                new { contract = "TXF2612", datetime = Now.AddHours(-4), netPosition = 0, price = 20095m },
                new { contract = "TXF2612", datetime = Now.AddHours(-2), netPosition = 2, price = 20105m },
            },
        };
        Assert.True((await program.Ok("RestoreMdbsOrdersCommand", body)).GetValue<bool>());

        var transactions = await program.Ok("ListTransactionsQuery", new { account = "test001", strategyId = id, includedSimulated = true, hasReadPermission = true });
        // The sent prices 20005, 20095 and 20105 are expected back as 20000, 20100 and 20100, in
        // time order.
        Assert.Equal(new[] { 20000m, 20100m, 20100m }, Data(transactions).Select(t => t!["price"]!.GetValue<decimal>()));
        var logs = await program.Ok("ListPositionChangeLogsQuery", new { account = "test001", strategyId = id, hasReadPermission = true });
        // One log holds the final position of 2.
        Assert.Equal(2, Data(logs).Single()!["currentPosition"]!["value"]!.GetValue<int>());

        // Sending the same body again is refused because the strategy now has transactions.
        Assert.StartsWith($"策略ID:「{id}」已有交易紀錄", await program.Error("RestoreMdbsOrdersCommand", body));
    }

    [Fact]
    public async Task Position_details_value_an_open_position_at_the_stand_in_close()
    {
        var id = await program.NewStrategy(ProgramFixture.Unique("position"));
        // The details below expect marketPrice to be the first of these values, 20100.
        await program.SetPrice(Symbol, 20100m, 20099m, 20101m);
        // A target of 2 lots from flat, at 20000.
        await program.Ok("CreatePositionChangeLogCommand", new { account = "test001", strategyId = id, symbol = Symbol, targetPosition = 2, price = 20000m, orderType = "Limit" });

        JsonNode? detail = null;
        // Polls until a row appears instead of reading once, since the position details are not
        // assumed to reflect the change log at once.
        await ProgramFixture.Eventually(async () =>
            (detail = Data(await program.Ok("ListPositionDetailsQuery", new { account = "test001", strategyId = id, hasReadPermission = true })).SingleOrDefault()) is not null);
        Assert.Equal(2, detail!["qty"]!.GetValue<int>());
        Assert.Equal(20000m, detail["averagePrice"]!.GetValue<decimal>());
        Assert.Equal(20100m, detail["marketPrice"]!.GetValue<decimal>());
        // Worked pnl: 2 lots × (20100 − 20000) points × 200 = 40000.
        Assert.Equal(2 * 100 * 200m, detail["pnl"]!.GetValue<decimal>());

        Assert.StartsWith("無策略ID:「999999」", await program.Error("ListPositionDetailsQuery", new { account = "test001", strategyId = 999999, hasReadPermission = true }));
    }

    [Fact]
    public async Task Statements_pool_the_trades_of_up_to_ten_strategies_and_export_them()
    {
        var id = await ImportedStrategy("statement");

        // With simulated trades included both round trips count, and the last trade's
        // cumulativePnl equals the sum of every trade's pnl.
        var statement = await program.Ok("GetStrategyStatementQuery", new { account = "test001", strategyId = id, includeSimulated = true, includeCumulativePnl = true, hasReadPermission = true });
        var trades = Data(statement["trades"]!);
        Assert.Equal(2, statement["statistics"]!["numOfTrades"]!.GetValue<int>());
        Assert.Equal(trades.Sum(t => t!["pnl"]!.GetValue<decimal>()), trades[^1]!["cumulativePnl"]!.GetValue<decimal>());

        // The unknown 999999 in the list does not fail the group statement; with simulated trades
        // left out only the live round trip counts.
        var group = await program.Ok("GetStrategiesStatementQuery", new { account = "test001", strategyIds = $"{id},999999", includeSimulated = false, includeCumulativePnl = false, readableStrategyIds = Array.Empty<int>(), isAdmin = true });
        Assert.Equal(1, group["statistics"]!["numOfTrades"]!.GetValue<int>());

        var export = await program.Ok("ExportTradesQuery", new { account = "test001", strategyId = id, sortOrder = "desc", hasReadPermission = true });
        // Newest first: the live trade of 2 lots, then the simulated trade of 1.
        Assert.Equal(new[] { 2, 1 }, export.AsArray().Select(t => t!["openPositionQty"]!.GetValue<int>()));

        // Range(1, 11) gives eleven ids, one over the limit of ten.
        Assert.Equal("最多僅支援10支策略組合績效", await program.Error("GetStrategiesStatementQuery", new { account = "test001", strategyIds = string.Join(',', Enumerable.Range(1, 11)), readableStrategyIds = Array.Empty<int>(), isAdmin = true }));
    }

    [Fact]
    public async Task Daily_portfolios_of_one_strategy_and_of_a_group()
    {
        var id = await ImportedStrategy("portfolio");

        var own = await program.Ok("ListStrategyPortfoliosQuery", new { account = "test001", strategyId = id, hasReadPermission = true });
        // The import closes two round trips, so the daily realized sum is expected to be nonzero
        // and the later equality is not trivially 0 = 0.
        var realized = own.AsArray().Sum(p => p!["dailyRealizedPnl"]!.GetValue<decimal>());
        Assert.NotEqual(0m, realized);
        var group = await program.Ok("ListStrategiesPortfoliosQuery", new { account = "test001", strategyIds = $"{id}", readableStrategyIds = Array.Empty<int>(), isAdmin = true });
        Assert.Equal(realized, group.AsArray().Sum(p => p!["dailyRealizedPnl"]!.GetValue<decimal>()));
        // Group rows carry strategyId −1 instead of a real id, yet their realized pnl adds up to
        // the single strategy's total.
        Assert.All(group.AsArray(), p => Assert.Equal(-1, p!["strategyId"]!.GetValue<int>()));

        Assert.StartsWith("無策略ID:「999999」", await program.Error("ListStrategyPortfoliosQuery", new { account = "test001", strategyId = 999999, hasReadPermission = true }));
        Assert.Equal("最多僅支援10支策略組合績效", await program.Error("ListStrategiesPortfoliosQuery", new { account = "test001", strategyIds = string.Join(',', Enumerable.Range(1, 11)), readableStrategyIds = Array.Empty<int>(), isAdmin = true }));
    }

    [Fact]
    public async Task Monthly_portfolios_sum_realized_pnl_per_month()
    {
        var id = await ImportedStrategy("monthly");
        var daily = await program.Ok("ListStrategyPortfoliosQuery", new { account = "test001", strategyId = id, hasReadPermission = true });
        var realized = daily.AsArray().Sum(p => p!["dailyRealizedPnl"]!.GetValue<decimal>());
        Assert.NotEqual(0m, realized);

        var own = await program.Ok("ListStrategyMonthlyPortfoliosQuery", new { account = "test001", strategyId = id, hasReadPermission = true });
        // The monthly rows sum to the same realized total as the daily rows, both for the one
        // strategy and for a group of one.
        Assert.Equal(realized, own.AsArray().Sum(m => m!["realizedPnl"]!.GetValue<decimal>()));
        var group = await program.Ok("ListStrategiesMonthlyPortfoliosQuery", new { account = "test001", strategyIds = $"{id}", readableStrategyIds = Array.Empty<int>(), isAdmin = true });
        Assert.Equal(realized, group.AsArray().Sum(m => m!["realizedPnl"]!.GetValue<decimal>()));

        Assert.Equal("最多僅支援10支策略組合績效", await program.Error("ListStrategiesMonthlyPortfoliosQuery", new { account = "test001", strategyIds = string.Join(',', Enumerable.Range(1, 11)), readableStrategyIds = Array.Empty<int>(), isAdmin = true }));
    }

    [Fact]
    public async Task Overview_ranking_filters_by_owner_name_and_range_and_sorts_by_a_column()
    {
        var name = ProgramFixture.Unique("ranking");
        var id = await program.NewStrategy(name);
        await Import(id, Now.AddHours(-6), (1, 20000m, Now.AddHours(-5)), (-1, 20100m, Now.AddHours(-4)));

        // The unique name makes the admin search match exactly this strategy.
        var admin = await program.Ok("ListPerformanceOverviewsQuery", new { period = "All", isAdmin = true, strategyName = name });
        var row = Data(admin).Single()!;
        Assert.Equal(id, row["strategyId"]!.GetValue<int>());
        var totalPnl = row["totalPnl"]!.GetValue<decimal>();

        // A non-admin search for test001 with totalPnlGte set to this strategy's own total must
        // still include it. pageSize 1000 keeps it on the page despite other tests' strategies,
        // and the totals must come back in descending order.
        var own = await program.Ok("ListPerformanceOverviewsQuery", new { period = "All", account = "test001", isAdmin = false, totalPnlGte = totalPnl, sortBy = "TotalPnl", sortOrder = "desc", pageSize = 1000 });
        Assert.Contains(id, Data(own).Select(o => o!["strategyId"]!.GetValue<int>()));
        var pnls = Data(own).Select(o => o!["totalPnl"]!.GetValue<decimal>()).ToList();
        Assert.Equal(pnls.OrderDescending(), pnls);
        // A bound one above the total leaves the strategy out, which shows the lower bound is
        // inclusive.
        var above = await program.Ok("ListPerformanceOverviewsQuery", new { period = "All", isAdmin = true, strategyName = name, totalPnlGte = totalPnl + 1 });
        Assert.Empty(Data(above));

        // Weekly is not an accepted period.
        Assert.Equal("無此統計區間", await program.Error("ListPerformanceOverviewsQuery", new { period = "Weekly", isAdmin = true }));
    }

    [Fact]
    public async Task Comparison_gives_online_minus_simulated()
    {
        var id = await ImportedStrategy("comparison");

        var comparison = await program.Ok("PerformanceComparisonQuery", new { account = "test001", strategyId = id, hasReadPermission = true });
        var simulated = comparison["simulatedTradeStatistic"]!["totalPnl"]!.GetValue<decimal>();
        var online = comparison["onlineTradeStatistic"]!["totalPnl"]!.GetValue<decimal>();
        // The simulated trip loses (sold at 19900 after buying at 20000) and the live one gains
        // (20300 after 20000), so the diff is online − simulated.
        Assert.True(simulated < 0 && online > 0);
        Assert.Equal(online - simulated, comparison["diffTradeStatistic"]!["totalPnl"]!.GetValue<decimal>());

        Assert.StartsWith("無策略ID:「999999」", await program.Error("PerformanceComparisonQuery", new { account = "test001", strategyId = 999999, hasReadPermission = true }));
    }

    [Fact]
    public async Task Overview_and_portfolio_jobs_log_their_run_and_upsert_rows()
    {
        // A Betamatrix restore stores trades but leaves overview and portfolio to these jobs.
        var id = await program.NewStrategy(ProgramFixture.Unique("recompute"));
        Assert.Equal(HttpStatusCode.OK, (await RestoreBetamatrix(id)).Status);
        // started is set one second early as slack, so the event-log check finds the logs written
        // by the job runs below.
        var started = DateTime.UtcNow.AddSeconds(-1);

        await program.Run<CalculatePerformanceOverviewsJob>();
        var comparison = await program.Ok("PerformanceComparisonQuery", new { account = "test001", strategyId = id, hasReadPermission = true });
        // After the overview job the comparison counts the two simulated round trips from the
        // restore.
        Assert.Equal(2, comparison["simulatedTradeStatistic"]!["numOfTrades"]!.GetValue<int>());

        // Before the portfolio job the strategy has no portfolio rows at all.
        Assert.Empty((await program.Ok("ListStrategyPortfoliosQuery", new { account = "test001", strategyId = id, hasReadPermission = true })).AsArray());
        await program.Run<CalculatePortfoliosJob>();
        var portfolios = await program.Ok("ListStrategyPortfoliosQuery", new { account = "test001", strategyId = id, hasReadPermission = true });
        Assert.NotEqual(0m, portfolios.AsArray().Sum(p => p!["dailyRealizedPnl"]!.GetValue<decimal>()));

        // Each job is expected to log at least one event under its name at or after started.
        foreach (var name in new[] { "CalculatePerformanceOverviews", "CalculatePortfolio" })
            Assert.NotEmpty(Data(await program.Ok("ListEventLogsQuery", new { eventName = name, datetimeGte = started })));
    }

    [Fact]
    public async Task Abnormal_strategy_job_stops_uploads_of_a_strategy_with_more_than_fifty_recent_transactions()
    {
        var busy = await program.NewStrategy(ProgramFixture.Unique("busy"));
        var now = DateTime.UtcNow;
        // 26 pairs of fills, two seconds apart, from 100 s to 49 s ago: 52 transactions, over
        // fifty, while the calm strategy has only four.
        var rows = Enumerable.Range(0, 26).SelectMany(i => new[] { (1, 20000m, now.AddSeconds(-100 + 2 * i)), (-1, 20010m, now.AddSeconds(-99 + 2 * i)) }).ToArray();
        await Import(busy, now.AddHours(-1), rows);
        var calm = await ImportedStrategy("calm");

        await program.Run<CheckAbnormalStrategyJob>();

        async Task<bool> EnableUpload(int id) => (await program.Ok("GetStrategyQuery", new { account = "test001", strategyId = id, hasReadPermission = true }))["enableUpload"]!.GetValue<bool>();
        // The job switches uploads off for the busy strategy only.
        Assert.False(await EnableUpload(busy));
        Assert.True(await EnableUpload(calm));
    }

    [Fact]
    public async Task Performance_evaluation_recommends_a_strategy_only_for_Syralor()
    {
        var id = await ImportedStrategy("evaluate");
        async Task<bool> Recommended() => (await program.Ok("GetStrategyQuery", new { account = "test001", strategyId = id, hasReadPermission = true }))["recommended"]!.GetValue<bool>();

        await program.Run<PerformanceEvaluationJob>();
        // Under the default settings the job leaves recommended false.
        Assert.False(await Recommended());

        // With builds a fixture whose Organization setting is overridden and passes it to Run, so
        // the same job runs under that setting.
        await program.With(new Dictionary<string, string?> { ["Organization"] = "Syralor" }, f => program.Run<PerformanceEvaluationJob>(f));
        Assert.True(await Recommended());
    }

    [Fact]
    public async Task Initial_capital_job_uses_margin_position_and_drawdown_only_for_Evtavik()
    {
        var id = await ImportedStrategy("capital");
        async Task<decimal> Capital() => (await program.Ok("GetStrategyQuery", new { account = "test001", strategyId = id, hasReadPermission = true }))["initialCapital"]!.GetValue<decimal>();
        var before = await Capital();

        await program.Run<UpdateInitialCapitalJob>();
        // Under the default settings the job leaves the capital unchanged.
        Assert.Equal(before, await Capital());

        await program.With(new Dictionary<string, string?> { ["Organization"] = "Evtavik" }, f => program.Run<UpdateInitialCapitalJob>(f));
        var margin = (await program.Ok("GetInstrumentQuery", new { symbolRoot = "TX" }))["margin"]!.GetValue<decimal>();
        var all = Data(await program.Ok("ListPerformanceOverviewsQuery", new { period = "All", isAdmin = true, strategyIds = $"{id}" })).Single()!;
        // Expected capital: margin × 2 × 5 + |maxDrawdown|, with margin read from the TX
        // instrument and maxDrawdown from the strategy's All-period overview; 2 is the largest
        // position the import reaches.
        Assert.Equal(margin * 2 * 5 + Math.Abs(all["maxDrawdown"]!.GetValue<decimal>()), await Capital());
    }
}
