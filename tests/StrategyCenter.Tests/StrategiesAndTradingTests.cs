/*
 * Exercises strategies, tags, signals, orders and position changes through named requests, then
 * checks the stored result in PostgreSQL with Scalar. Each test creates its own strategy under a
 * Unique name and filters every query by that id, so tests sharing the database do not count each
 * other's rows. Effects that reach the database or the stub later are waited for with Eventually.
 * The matching and archiving jobs are started directly with Run before their results are checked.
 */
using System.Text.Json.Nodes;
using Npgsql;
using StrategyCenter.Core.Domain.Jobs;

namespace StrategyCenter.Tests;

/// <summary>Strategies, tags and signals, and the trading chain from a position change or an order to transactions.</summary>
[Collection(nameof(ProgramCollection))]
public sealed class StrategiesAndTradingTests(ProgramFixture program)
{
    private static async Task<long> Scalar(string sql, int strategyId)
    {
        await using var connection = new NpgsqlConnection(ProgramFixture.ConnectionString(ProgramFixture.Database));
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand(sql, connection);
        command.Parameters.AddWithValue("id", strategyId);
        return Convert.ToInt64(await command.ExecuteScalarAsync());
    }

    [Fact]
    public async Task A_strategy_is_created_with_its_overviews_then_read_updated_and_deleted()
    {
        var id = await program.NewStrategy(ProgramFixture.Unique("crud"));
        // Creating a strategy also writes ten performanceOverview rows for it.
        Assert.Equal(10, await Scalar("""SELECT count(*) FROM "performanceOverview" WHERE "strategyId" = @id""", id));

        await program.Ok("UpdateStrategyCommand", new { account = "test001", strategyId = id, tags = new[] { "a", "b" }, hasWritePermission = false });
        await program.Ok("UpdateStrategyCommand", new { account = "test001", strategyId = id, description = "changed", tags = new[] { "c" }, hasWritePermission = false });
        var strategy = await program.Ok("GetStrategyQuery", new { account = "test001", strategyId = id, hasReadPermission = false });
        Assert.Equal("changed", strategy["description"]!.GetValue<string>());
        // The second update replaces the tag set instead of adding to it, and tags come back
        // upper-cased, so only C is left.
        Assert.Equal(["C"], strategy["strategyTags"]!.AsArray().Select(t => t!["tagName"]!["value"]!.GetValue<string>()));

        await program.Ok("DeleteStrategyCommand", new { account = "test001", strategyId = id, hasWritePermission = false });
        // After deletion the lookup fails with a message that names the id in 「」 brackets, the
        // same form the unknown-id checks below look for.
        Assert.Contains($"「{id}」", await program.Error("GetStrategyQuery", new { account = "test001", strategyId = id, hasReadPermission = true }));
        // Weeks is not an accepted bar type, so creation is refused.
        Assert.Contains("不存在此K棒種類", await program.Error("CreateStrategyCommand", new { account = "test001", name = ProgramFixture.Unique("crud"), displayName = "x", symbolRoot = "TX", description = "x", barInterval = 1, barType = "Weeks", maxPosition = 1, maxOrderMultiplier = 1 }));
        Assert.Equal("帳號不可為空", await program.Error("GetStrategyQuery", new { account = "", strategyId = id, hasReadPermission = true }));
    }

    [Fact]
    public async Task An_admin_lists_every_strategy_and_a_strategist_their_own_and_readable_ones()
    {
        var strategist = ProgramFixture.Unique("strategist");
        await program.Ok("CreateUserCommand", new { account = strategist, password = "secret1", name = strategist, role = "Strategist" });
        var own = await program.NewStrategy(ProgramFixture.Unique("list-own"), account: strategist);
        var readable = await program.NewStrategy(ProgramFixture.Unique("list-readable"));
        var other = await program.NewStrategy(ProgramFixture.Unique("list-other"));
        // The strategist gets read access to readable only, so other stays hidden from them.
        await program.Ok("UpdateUserCommand", new { account = strategist, readableStrategies = new[] { readable } });
        await program.Ok("CreateTagCommand", new { strategyId = readable, tagName = "listed", account = "test001", hasWritePermission = false });
        // Ids are sorted so that each comparison ignores the order the query returns them in.
        async Task<int[]> List(object query) => (await program.Ok("ListStrategiesQuery", query)).AsArray().Select(s => s!["id"]!.GetValue<int>()).Order().ToArray();

        Assert.Equal([own, readable], await List(new { isAdmin = false, account = strategist }));
        // strategyIds limits the admin's list to this test's three strategies, because other tests
        // add strategies to the same database.
        Assert.Equal([own, readable, other], await List(new { isAdmin = true, account = "test001", strategyIds = $"{own},{readable},{other}" }));
        // The tag was created as listed and is matched here as LISTED, so the filter works on the
        // upper-cased form.
        Assert.Equal([readable], await List(new { isAdmin = false, account = strategist, tag = "LISTED" }));
        // A name filter of the base text given to Unique still finds own, and it combines with the
        // id list.
        Assert.Equal([own], await List(new { isAdmin = true, account = "test001", strategyName = "list-own", strategyIds = $"{own},{readable}" }));
        Assert.Empty(await List(new { isAdmin = true, account = "test001", symbolRoot = "NQ", strategyIds = $"{own},{readable}" }));
    }

    [Fact]
    public async Task Tags_are_added_upper_cased_listed_and_removed()
    {
        var id = await program.NewStrategy(ProgramFixture.Unique("tags"));
        var tag = ProgramFixture.Unique("tag");
        await program.Ok("CreateTagCommand", new { strategyId = id, tagName = tag, account = "test001", hasWritePermission = false });
        // Adding the same tag to the same strategy a second time is refused.
        Assert.Contains("已有標籤", await program.Error("CreateTagCommand", new { strategyId = id, tagName = tag, account = "test001", hasWritePermission = false }));
        Assert.Contains(tag.ToUpperInvariant(), (await program.Ok("ListTagsQuery", new { })).AsArray().Select(t => t!["value"]!.GetValue<string>()));

        await program.Ok("DeleteTagCommand", new { strategyId = id, tagName = tag, account = "test001", hasWritePermission = false });
        // The tag was unique to this strategy, so removing it there also drops it from the global
        // tag list.
        Assert.DoesNotContain(tag.ToUpperInvariant(), (await program.Ok("ListTagsQuery", new { })).AsArray().Select(t => t!["value"]!.GetValue<string>()));
    }

    [Fact]
    public async Task Clearing_orders_removes_the_trading_history_and_regenerates_zero_overviews()
    {
        var id = await program.NewStrategy(ProgramFixture.Unique("clear"));
        await program.SetPrice("TX-2612", 20000, 19999, 20001);
        await program.ChangePosition(id, 1);
        // Opens one contract and then closes it at 20100; the wait below lasts until that trade
        // reaches portfolio.
        await program.ChangePosition(id, 0, 20100);
        await ProgramFixture.Eventually(async () => await Scalar("""SELECT count(*) FROM portfolio WHERE "strategyId" = @id""", id) == 1);

        await program.Ok("ClearOrdersCommand", new { account = "test001", strategyId = id, hasWritePermission = false });
        // The four counts are summed so that one assertion proves every trading table is empty for
        // the strategy.
        Assert.Equal(0, await Scalar("""SELECT (SELECT count(*) FROM "transaction" WHERE "strategyId" = @id) + (SELECT count(*) FROM "internalOrder" WHERE "strategyId" = @id) + (SELECT count(*) FROM "positionChangeLog" WHERE "strategyId" = @id) + (SELECT count(*) FROM portfolio WHERE "strategyId" = @id)""", id));
        // The ten overview rows are rewritten with zero trades and zero PnL rather than removed.
        Assert.Equal(10, await Scalar("""SELECT count(*) FROM "performanceOverview" WHERE "strategyId" = @id AND "numOfTrades" = 0 AND "totalPnl" = 0""", id));
        Assert.Contains("「999999」", await program.Error("ClearOrdersCommand", new { account = "test001", strategyId = 999999, hasWritePermission = true }));
    }

    [Fact]
    public async Task A_strategy_signal_is_upserted_and_needs_a_symbol()
    {
        var id = await program.NewStrategy(ProgramFixture.Unique("signal"));
        var time = DateTime.UtcNow;
        await program.Ok("UpsertStrategySignalCommand", new { strategyId = id, symbol = "TX-2612", price = 20000, position = 1, kbarDatetime = time, fileWriteDatetime = time });
        // The second upsert for the same strategy replaces the first, so the checks below expect
        // one row holding its price and position.
        await program.Ok("UpsertStrategySignalCommand", new { strategyId = id, symbol = "TX-2612", price = 20500, position = -2, kbarDatetime = time, fileWriteDatetime = time });
        // strategySignal rows are matched by their Id column against the strategy id.
        Assert.Equal(1, await Scalar("""SELECT count(*) FROM "strategySignal" WHERE "Id" = @id AND price = 20500 AND position = -2""", id));
        Assert.Equal(1, await Scalar("""SELECT count(*) FROM "strategySignal" WHERE "Id" = @id""", id));
        Assert.Contains("商品代碼不可為空", await program.Error("UpsertStrategySignalCommand", new { strategyId = id, symbol = "", price = 1, position = 1, kbarDatetime = time, fileWriteDatetime = time }));
    }

    [Fact]
    public async Task A_position_change_trades_into_transactions_overview_portfolio_webhook_and_hub_calls()
    {
        var id = await program.NewStrategy(ProgramFixture.Unique("trade"));
        await program.SetPrice("TX-2612", 20000, 19999, 20001);
        var opened = await program.ChangePosition(id, 2);
        // Positions come back wrapped in objects with a value field; opening from flat gives 0 and
        // then 2.
        Assert.Equal((0, 2), (opened["previousPosition"]!["value"]!.GetValue<int>(), opened["currentPosition"]!["value"]!.GetValue<int>()));
        // Asking for the position already held is refused as no change.
        Assert.Contains("部位無異動", await program.Error("CreatePositionChangeLogCommand", new { account = "test001", strategyId = id, symbol = "TX-2612", targetPosition = 2, price = 20000, orderType = "Limit" }));
        await program.ChangePosition(id, 1, 20050);
        // Two one-contract closes at 20050 follow the open, which the webhook below reports at
        // 20000.
        await program.ChangePosition(id, 0, 20050);

        // Two contracts gain 50 points of 200 each, less 5 points of slippage a contract on each leg;
        // both closes reach today's portfolio row, and no row is dated after now.
        await ProgramFixture.Eventually(async () => await Scalar("""SELECT count(*) FROM "performanceOverview" WHERE "strategyId" = @id AND period = 'All' AND "totalPnl" = 16000""", id) == 1);
        await ProgramFixture.Eventually(async () => await Scalar("""SELECT "realizedPnl" FROM portfolio WHERE "strategyId" = @id ORDER BY datetime DESC LIMIT 1""", id) == 16000);
        Assert.Equal(0, await Scalar("""SELECT count(*) FROM portfolio WHERE "strategyId" = @id AND datetime > now()""", id));
        // There is one transaction per position change: the two-contract open and the two
        // one-contract closes.
        Assert.Equal(3, await Scalar("""SELECT count(*) FROM "transaction" WHERE "strategyId" = @id""", id));

        var recorded = await program.Recorded();
        // Each webhook body is an array of trade signals, and only this strategy's signals are
        // kept because other tests post to the same stub.
        var signals = recorded["webhooks"]!.AsArray().SelectMany(w => w!["body"]!.AsArray()).Where(t => t!["strategyId"]!.GetValue<int>() == id);
        // Each signal is printed as side, position type, previous>current and price, reading the
        // keys as the payload names them; the open is the B O signal and each close is an S C one.
        Assert.Equal(["B O 0>2 @20000", "S C 2>1 @20050", "S C 1>0 @20050"], signals.Select(t => $"{t!["bs"]} {t["positionType"]} {t["previsous"]}>{t["current"]} @{t["price"]}"));
        var changes = recorded["hubCalls"]!.AsArray().Where(c => c!["method"]!.GetValue<string>() == "PositionChanged").Select(c => c!["args"]![0]!)
            .Where(log => log["strategyId"]!["value"]!.GetValue<int>() == id);
        // The hub's PositionChanged calls carry the change log as their first argument, in the
        // same order as the changes were made.
        Assert.Equal(["0>2", "2>1", "1>0"], changes.Select(log => $"{log["previousPosition"]!["value"]}>{log["currentPosition"]!["value"]}"));
    }

    [Fact]
    public async Task Matching_fills_market_orders_at_the_quote_and_limit_orders_once_the_bars_reach_them()
    {
        var buyer = await program.NewStrategy(ProgramFixture.Unique("match-buyer"));
        var seller = await program.NewStrategy(ProgramFixture.Unique("match-seller"));
        // The quotes make buys fill at 20010 and sells at 19990, and the bar runs from 19980 to
        // 20020, which is above both limit buys at 19950.
        await program.SetPrice("TX-2612", 20000, 19990, 20010, high: 20020, low: 19980);
        // Sends a one-lot order with position type A and returns the new order's id.
        async Task<long> Order(int strategyId, string bs, string orderType, decimal price, string timeInForce = "ROD") =>
            (await program.Ok("CreateOrderCommand", new { account = "test001", strategyId, symbol = "TX-2612", price, qty = 1, bs, positionType = "A", orderType, timeInForce }))["id"]!.GetValue<long>();
        // Looks up one order's status by its id in the strategy's order list.
        async Task<string> Status(int strategyId, long orderId) =>
            (await program.Ok("ListOrdersQuery", new { account = "test001", strategyId, hasReadPermission = false }))["data"]!.AsArray().Single(o => o!["id"]!.GetValue<long>() == orderId)!["status"]!.GetValue<string>();

        var market = await Order(buyer, "B", "Market", 20000);
        var limit = await Order(buyer, "B", "Limit", 19950);
        var immediate = await Order(buyer, "B", "Limit", 19950, "IOC");
        var sell = await Order(seller, "S", "Market", 20000);
        await program.Run<MatchUpOrdersJob>();
        // Market orders fill at once. The ROD limit at 19950 waits, because the bar's low of 19980
        // has not reached it. The IOC order at the same price ends as NoDeal instead of waiting.
        Assert.Equal(["Done", "Pending", "NoDeal", "Done"], [await Status(buyer, market), await Status(buyer, limit), await Status(buyer, immediate), await Status(seller, sell)]);
        // The market buy fills at the 20010 quote and the market sell at 19990, not at the 20000
        // they were sent with.
        await ProgramFixture.Eventually(async () => await Scalar("""SELECT count(*) FROM "transaction" WHERE "strategyId" = @id AND bs = 'B' AND price = 20010""", buyer) == 1);
        await ProgramFixture.Eventually(async () => await Scalar("""SELECT count(*) FROM "transaction" WHERE "strategyId" = @id AND bs = 'S' AND price = 19990""", seller) == 1);

        // Only the low moves, down to 19940, which is below the pending limit of 19950.
        await program.SetPrice("TX-2612", 20000, 19990, 20010, high: 20020, low: 19940);
        await program.Run<MatchUpOrdersJob>();
        Assert.Equal("Done", await Status(buyer, limit));
        // The limit buy fills at 19940, the bar's low, and not at its own limit of 19950.
        await ProgramFixture.Eventually(async () => await Scalar("""SELECT count(*) FROM "transaction" WHERE "strategyId" = @id AND bs = 'B' AND price = 19940""", buyer) == 1);

        // The side must be given as a short code such as B, so Buy is refused.
        Assert.Contains("無此委託單買賣別", await program.Error("CreateOrderCommand", new { account = "test001", strategyId = buyer, symbol = "TX-2612", price = 1, qty = 1, bs = "Buy", positionType = "A", orderType = "Market", timeInForce = "ROD" }));
        Assert.Contains("無此委託單部位別", await program.Error("CreateOrderCommand", new { account = "test001", strategyId = buyer, symbol = "TX-2612", price = 1, qty = 1, bs = "B", positionType = "X", orderType = "Market", timeInForce = "ROD" }));
    }

    [Fact]
    public async Task Orders_internal_orders_and_position_change_logs_are_listed_per_strategy()
    {
        var id = await program.NewStrategy(ProgramFixture.Unique("lists"));
        await program.ChangePosition(id, 1);
        await program.Ok("CreateOrderCommand", new { account = "test001", strategyId = id, symbol = "TX-2612", price = 1, qty = 1, bs = "B", positionType = "A", orderType = "Limit", timeInForce = "ROD" });
        // Lists one kind of record for this strategy and symbol and returns the reply's data
        // array; a filter passed in replaces the default one.
        async Task<JsonArray> List(string query, object? filter = null) => (await program.Ok(query, filter ?? new { account = "test001", strategyId = id, symbol = "TX-2612", hasReadPermission = false }))["data"]!.AsArray();

        // Only the hand-placed limit order is in the order list, and it is still pending.
        Assert.Equal("Pending", (await List("ListOrdersQuery")).Single()!["status"]!.GetValue<string>());
        Assert.Empty(await List("ListOrdersQuery", new { account = "test001", strategyId = id, status = "Done", hasReadPermission = false }));
        // The position change to 1 produced one internal order for one lot, already done.
        Assert.Equal(("Done", 1), (await List("ListInternalOrdersQuery")).Select(o => (o!["status"]!.GetValue<string>(), o["qty"]!.GetValue<int>())).Single());
        Assert.Equal(1, (await List("ListPositionChangeLogsQuery")).Single()!["currentPosition"]!["value"]!.GetValue<int>());
        foreach (var query in new[] { "ListOrdersQuery", "ListInternalOrdersQuery", "ListPositionChangeLogsQuery" })
            Assert.Contains("「999999」", await program.Error(query, new { account = "test001", strategyId = 999999, symbol = "TX-2612", hasReadPermission = true }));
    }

    [Fact]
    public async Task Archiving_keeps_only_the_newest_position_change_log_which_still_holds_the_position()
    {
        var id = await program.NewStrategy(ProgramFixture.Unique("archive"));
        await program.ChangePosition(id, 1);
        await program.ChangePosition(id, 2);
        // After two changes the job archives the older log and keeps the newer one, as the next
        // two checks expect.
        await program.Run<ArchivePositionChangeLogsJob>();
        Assert.Equal(1, await Scalar("""SELECT count(*) FROM "positionChangeLog" WHERE "strategyId" = @id AND archived AND "currentPosition" = 1""", id));
        Assert.Equal(1, await Scalar("""SELECT count(*) FROM "positionChangeLog" WHERE "strategyId" = @id AND NOT archived AND "currentPosition" = 2""", id));

        // The next change still starts from 2, which is read from the log left unarchived.
        Assert.Equal(2, (await program.ChangePosition(id, 3))["previousPosition"]!["value"]!.GetValue<int>());
    }
}
