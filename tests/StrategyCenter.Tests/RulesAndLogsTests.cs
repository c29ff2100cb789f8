using System.Net;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Jobs;

namespace StrategyCenter.Tests;

/// <summary>Contract roll and settlement rules, the jobs that run them, and the event and audit logs.</summary>
[Collection(nameof(ProgramCollection))]
public sealed class RulesAndLogsTests(ProgramFixture program)
{
    /// <summary>A root of these tests' own (always open, current month 202612), so rolling and settling it disturbs no other test.</summary>
    private const string Root = "HLB";

    /// <summary>
    /// Covers the whole lifecycle of a roll rule on MTX, including the rule that a triggered rule
    /// cannot be deleted until it is marked untriggered again.
    /// </summary>
    [Fact]
    public async Task Contract_roll_rules_are_created_listed_updated_and_deleted()
    {
        // Forty days ahead, so a rule made here is never due when another test runs the roll job.
        // The 2030 months stay apart from the months the job tests use.
        var day = DateTime.UtcNow.Date.AddDays(40);
        // The same month on both sides is rejected as a domain error (400) before anything is
        // stored.
        Assert.Equal("不允許輸入相同的合約月份", await program.Error("CreateContractRollRuleCommand", new { symbolRoot = "MTX", previousContractMonth = "203001", nextContractMonth = "203001", scheduleDatetime = day }));

        await program.Ok("CreateContractRollRuleCommand", new { symbolRoot = "MTX", previousContractMonth = "203001", nextContractMonth = "203002", previousContractPrice = 100m, scheduleDatetime = day });
        // The update is keyed by root and previous month. It changes the next month and next
        // price, and the previous price of 100 stays as created, which the check below confirms.
        await program.Ok("UpdateContractRollRuleCommand", new { symbolRoot = "MTX", previousContractMonth = "203001", nextContractMonth = "203003", nextContractPrice = 105m, triggered = true });
        // A one-day window around the scheduled day finds exactly this rule.
        var rule = Assert.Single(await RollRules(new { symbolRoot = "MTX", datetimeGte = day.AddDays(-1), datetimeLte = day.AddDays(1) }));
        Assert.Equal(("203003", 100m, 105m, true), (rule["nextContractMonth"]!.GetValue<string>(), rule["previousContractPrice"]!.GetValue<decimal>(), rule["nextContractPrice"]!.GetValue<decimal>(), rule["triggered"]!.GetValue<bool>()));

        // A triggered rule refuses deletion. It must first be set back to untriggered.
        Assert.Equal("不可刪除已執行的商品根「MTX/203001」轉倉規則", await program.Error("DeleteContractRollRuleCommand", new { symbolRoot = "MTX", previousContractMonth = "203001" }));
        await program.Ok("UpdateContractRollRuleCommand", new { symbolRoot = "MTX", previousContractMonth = "203001", triggered = false });
        await program.Ok("DeleteContractRollRuleCommand", new { symbolRoot = "MTX", previousContractMonth = "203001" });
        Assert.Empty(await RollRules(new { symbolRoot = "MTX", datetimeGte = day.AddDays(-1), datetimeLte = day.AddDays(1) }));
    }

    [Fact]
    public async Task A_due_roll_rule_moves_positions_to_the_next_contract_and_one_without_prices_fails()
    {
        // The private root keeps the instrument's current month change, 202612 to 202701, away
        // from TX, which other tests rely on.
        var id = await StrategyOnOwnRoot("rules-roll");
        await program.ChangePosition(id, 2, 20000m, $"{Root}-2612");
        await program.SetPrice($"{Root}-2701", 20080m, 20079m, 20081m);
        // One minute in the past, so the job treats both rules as due.
        var due = DateTime.UtcNow.AddMinutes(-1);
        await program.Ok("CreateContractRollRuleCommand", new { symbolRoot = Root, previousContractMonth = "202612", nextContractMonth = "202701", previousContractPrice = 20050m, scheduleDatetime = due });
        await program.Ok("CreateContractRollRuleCommand", new { symbolRoot = Root, previousContractMonth = "202703", nextContractMonth = "202706", scheduleDatetime = due });

        // The scheduler never fires, so the job is run by hand.
        await program.Run<ExecuteContractRollRulesJob>();

        // The first order is the position set up above. The job adds the two Roll orders.
        Assert.Equal([$"{Root}-2612 B 2 Limit 20000", $"{Root}-2612 S 2 Roll 20050", $"{Root}-2701 B 2 Roll 20080"], await Orders(id));
        var instrument = await program.Ok("GetInstrumentQuery", new { symbolRoot = Root });
        // After the roll the instrument's current month moves to the next contract, and trading
        // stays enabled.
        Assert.Equal(("202701", true), (instrument["currentContractMonth"]!.GetValue<string>(), instrument["enableTrading"]!.GetValue<bool>()));
        var rules = (await RollRules(new { symbolRoot = Root })).ToDictionary(r => r["previousContractMonth"]!.GetValue<string>(), r => r["triggered"]!.GetValue<bool>());
        // Only the rule that succeeded is flagged triggered. The failed one stays false.
        Assert.Equal(new Dictionary<string, bool> { ["202612"] = true, ["202703"] = false }, rules);
        // Each rule writes one event log: Error for the failure, Info for the success. Levelled
        // sorts them, so the order in which they were written does not matter.
        Assert.Equal([$"Error 商品根{Root} 合約月份202703執行轉倉 失敗,錯誤訊息: 無提供或無法取得「{Root}-2703」轉倉價格", $"Info 商品根{Root} 合約月份202612執行轉倉 成功"],
            Levelled(await EventLogs(new { eventName = "ContractRoll", keyword = $"商品根{Root} " })));

        // Removes the untriggered rule so later roll runs do not retry it. The triggered 202612
        // rule cannot be deleted and stays.
        await program.Ok("DeleteContractRollRuleCommand", new { symbolRoot = Root, previousContractMonth = "202703" });
    }

    /// <summary>
    /// Covers the settlement rule lifecycle: a second rule for the same root and month is rejected,
    /// and an update adds the price.
    /// </summary>
    [Fact]
    public async Task Contract_settlement_rules_are_created_once_updated_listed_and_deleted()
    {
        // Forty days ahead, so the settlement job run by other tests never finds this rule due.
        var day = DateTime.UtcNow.Date.AddDays(40);
        var rule = new { symbolRoot = "MTX", contractMonth = "203001", scheduleDatetime = day };
        await program.Ok("CreateContractSettlementRuleCommand", rule);
        // Creating a rule for the same root and month again fails with a domain error.
        Assert.Equal("商品根「MTX」已存在「203001」結算規則", await program.Error("CreateContractSettlementRuleCommand", rule));

        // A settlement price set by update leaves the rule untriggered, as the listing checks.
        await program.Ok("UpdateContractSettlementRuleCommand", new { symbolRoot = "MTX", contractMonth = "203001", settlementPrice = 21000m });
        var listed = Assert.Single(await SettlementRules(new { symbolRoot = "MTX", contractMonth = "203001", datetimeGte = day.AddDays(-1), datetimeLte = day.AddDays(1) }));
        Assert.Equal((21000m, false), (listed["settlementPrice"]!.GetValue<decimal>(), listed["triggered"]!.GetValue<bool>()));

        await program.Ok("DeleteContractSettlementRuleCommand", new { symbolRoot = "MTX", contractMonth = "203001" });
        Assert.Empty(await SettlementRules(new { symbolRoot = "MTX", contractMonth = "203001", datetimeGte = day.AddDays(-1), datetimeLte = day.AddDays(1) }));
    }

    /// <summary>
    /// A short 1 position in HLB-2709 is closed by a buy at the rule's settlement price, 20300. The
    /// rule for 202712 has no price and fails.
    /// </summary>
    [Fact]
    public async Task A_due_settlement_rule_closes_positions_at_its_price_and_one_without_price_stays_untriggered()
    {
        var id = await StrategyOnOwnRoot("rules-settle");
        // Target -1 makes the strategy short one contract, so settling it needs a buy of 1.
        await program.ChangePosition(id, -1, 20000m, $"{Root}-2709");
        var due = DateTime.UtcNow.AddMinutes(-1);
        await program.Ok("CreateContractSettlementRuleCommand", new { symbolRoot = Root, contractMonth = "202709", settlementPrice = 20300m, scheduleDatetime = due });
        await program.Ok("CreateContractSettlementRuleCommand", new { symbolRoot = Root, contractMonth = "202712", scheduleDatetime = due });

        await program.Run<ExecuteContractSettlementRulesJob>();

        // Only the settlement order is added. The contract is closed, not rolled into another.
        Assert.Equal([$"{Root}-2709 S 1 Limit 20000", $"{Root}-2709 B 1 Settlement 20300"], await Orders(id));
        var rules = (await SettlementRules(new { symbolRoot = Root })).ToDictionary(r => r["contractMonth"]!.GetValue<string>(), r => r["triggered"]!.GetValue<bool>());
        Assert.Equal(new Dictionary<string, bool> { ["202709"] = true, ["202712"] = false }, rules);
        // The failure is logged as Error naming the missing price, and the success as Info.
        Assert.Equal([$"Error 商品根{Root} 合約月份202712執行結算 失敗,錯誤訊息: 無提供「{Root} 202712」結算價格", $"Info 商品根{Root} 合約月份202709執行結算 成功"],
            Levelled(await EventLogs(new { eventName = "ContractSettlement", keyword = $"商品根{Root} " })));

        // The untriggered 202712 rule is deleted. The triggered one stays.
        await program.Ok("DeleteContractSettlementRuleCommand", new { symbolRoot = Root, contractMonth = "202712" });
    }

    [Fact]
    public async Task Todays_settlement_prices_become_rules_with_TX_copied_to_options_MTX_and_TMX()
    {
        // The job reads prices for today's UTC date, so the posted data uses the same key.
        var today = DateTime.UtcNow.ToString("yyyy-MM-dd");
        (await program.Stub.PostAsJsonAsync($"/data/settlements/{today}", new object[]
        {
            new { date = today, contract_month = "203012", contract = "TX", settlement_price = 17000m },
            new { date = today, contract_month = "203012W1", contract = "ES", settlement_price = 5000m },
        })).EnsureSuccessStatusCode();

        // One TX row gives four rules: TX itself plus MTX, TMX and Options, all at 17000. The ES
        // row gives none.
        await program.Run<ScheduleSettlementJob>();

        var rules = await SettlementRules(new { contractMonth = "203012" });
        Assert.Equal(["MTX", "Options", "TMX", "TX"], rules.Select(r => r["symbolRoot"]!.GetValue<string>()).Order());
        Assert.All(rules, r => Assert.Equal(17000m, r["settlementPrice"]!.GetValue<decimal>()));
        // ES gets no rule, so the weekly-month ES row is not turned into a rule here.
        Assert.Empty(await SettlementRules(new { symbolRoot = "ES" }));

        foreach (var root in new[] { "MTX", "Options", "TMX", "TX" })
            await program.Ok("DeleteContractSettlementRuleCommand", new { symbolRoot = root, contractMonth = "203012" });
    }

    /// <summary>
    /// Three tagged rows: two written now and one moved seven days back. The tag keeps rows from
    /// other tests out of every query.
    /// </summary>
    [Fact]
    public async Task Event_logs_are_filtered_by_level_name_keyword_and_the_default_window()
    {
        var tag = Guid.NewGuid().ToString("N");
        await AddEventLog(EventLevel.Warning, EventName.CalculatePortfolio, $"{tag} warning", 0);
        await AddEventLog(EventLevel.Info, EventName.ContractRoll, $"{tag} info", 0);
        await AddEventLog(EventLevel.Info, EventName.ContractRoll, $"{tag} week old", 7);

        // With no date bounds the seven-day-old row is left out, so the default window is shorter
        // than seven days.
        Assert.Equal([$"{tag} info", $"{tag} warning"], Descriptions(await EventLogs(new { keyword = tag })));
        // The level filter matches even in lower case.
        Assert.Equal([$"{tag} warning"], Descriptions(await EventLogs(new { keyword = tag, eventLevel = "warning" })));
        Assert.Equal([$"{tag} info"], Descriptions(await EventLogs(new { keyword = tag, eventName = "ContractRoll", datetimeGte = DateTime.UtcNow.Date.AddDays(-1) })));
        // An unknown level name filters nothing. With a ten-day window all three rows come back.
        Assert.Equal([$"{tag} info", $"{tag} warning", $"{tag} week old"], Descriptions(await EventLogs(new { keyword = tag, eventLevel = "Nope", datetimeGte = DateTime.UtcNow.AddDays(-10) })));
    }

    /// <summary>
    /// Creating and deleting a settlement rule writes one Add and one Delete audit row. Its record
    /// id holds the contract month, which the filter below relies on.
    /// </summary>
    [Fact]
    public async Task Audit_logs_list_the_rows_saves_wrote_by_action_and_table()
    {
        await program.Ok("CreateContractSettlementRuleCommand", new { symbolRoot = "TMX", contractMonth = "203107", scheduleDatetime = DateTime.UtcNow.AddDays(30) });
        await program.Ok("DeleteContractSettlementRuleCommand", new { symbolRoot = "TMX", contractMonth = "203107" });

        // Keeps only rows for this test's rule, whose record id contains 203107, from the newest
        // 100 rows of the table.
        async Task<List<string>> Actions(string action) =>
            (await AuditLogs(new { action, tableName = "contractSettlementRule", sortOrder = "desc", pageSize = 100 })).Where(a => a!["recordId"]!.GetValue<string>().Contains("203107")).Select(a => a!["action"]!.GetValue<string>()).ToList();
        Assert.Equal(["Add"], await Actions("Add"));
        Assert.Equal(["Delete"], await Actions("Delete"));
        // Filtering by Upsert returns both the Add and the Delete row.
        Assert.Equal(["Add", "Delete"], (await Actions("Upsert")).Order());
        Assert.Empty(await AuditLogs(new { action = "Add", tableName = "noSuchTable" }));

        // A key the database generates is recorded once the save has made it.
        var strategyId = await program.NewStrategy($"audited-{Guid.NewGuid():N}");
        // The strategy's id is made by the database, yet it appears in the Add row's record id.
        Assert.Contains(await AuditLogs(new { action = "Add", tableName = "strategy", sortOrder = "desc", pageSize = 100 }), a => a!["recordId"]!.GetValue<string>().Contains($"{strategyId}"));

        // An update through the request records the values as loaded and as changed.
        await program.Ok("UpdateStrategyCommand", new { account = "test001", strategyId, maxPosition = 7, hasWritePermission = false });
        // The record id is JSON holding the key, so the update row is matched by parsing it and
        // comparing Id.
        var update = (await AuditLogs(new { action = "Update", tableName = "strategy", sortOrder = "desc", pageSize = 100 })).Single(a => JsonNode.Parse(a!["recordId"]!.GetValue<string>())!["Id"]!.GetValue<int>() == strategyId)!;
        // NewStrategy creates the strategy with maxPosition 5, so the old value is 5 and the new
        // one 7.
        Assert.Equal((5, 7), (JsonNode.Parse(update["oldValue"]!.GetValue<string>())!["maxPosition"]!.GetValue<int>(), JsonNode.Parse(update["newValue"]!.GetValue<string>())!["maxPosition"]!.GetValue<int>()));
    }

    /// <summary>
    /// After cleaning, Debug rows older than 10 days and rows of any level older than 90 days are
    /// gone. Debug at 9 days and Info at 11 days stay.
    /// </summary>
    [Fact]
    public async Task Cleaning_event_logs_drops_debug_rows_older_than_10_days_and_all_rows_older_than_90()
    {
        var tag = Guid.NewGuid().ToString("N");
        await AddEventLog(EventLevel.Debug, EventName.Unknown, $"{tag} debug 11 days", 11);
        await AddEventLog(EventLevel.Debug, EventName.Unknown, $"{tag} debug 9 days", 9);
        await AddEventLog(EventLevel.Info, EventName.Unknown, $"{tag} info 11 days", 11);
        await AddEventLog(EventLevel.Warning, EventName.Unknown, $"{tag} warning 91 days", 91);

        await program.Run<CleanEventLogsJob>();

        // A 100-day window is needed, because the default window would hide the backdated rows.
        Assert.Equal([$"{tag} debug 9 days", $"{tag} info 11 days"], Descriptions(await EventLogs(new { keyword = tag, datetimeGte = DateTime.UtcNow.AddDays(-100) })));
    }

    /// <summary>
    /// Each list query answers with its rows under "data". These helpers return that array.
    /// </summary>
    private async Task<JsonArray> RollRules(object query) => (await program.Ok("ListContractRollRulesQuery", query))["data"]!.AsArray();

    private async Task<JsonArray> SettlementRules(object query) => (await program.Ok("ListContractSettlementRulesQuery", query))["data"]!.AsArray();

    private async Task<JsonArray> EventLogs(object query) => (await program.Ok("ListEventLogsQuery", query))["data"]!.AsArray();

    private async Task<JsonArray> AuditLogs(object query) => (await program.Ok("ListAuditLogsQuery", query))["data"]!.AsArray();

    /// <summary>
    /// Pairs level and description and sorts them, so the checks do not depend on the order the
    /// logs come back in.
    /// </summary>
    private static List<string> Levelled(JsonArray logs) => logs.Select(l => $"{l!["eventLevel"]} {l["description"]}").Order().ToList();

    private static List<string> Descriptions(JsonArray logs) => logs.Select(l => l!["description"]!.GetValue<string>()).Order().ToList();

    /// <summary>Makes the own root (market hours with no sessions, so always open) once, then a strategy of test001 on it.</summary>
    private async Task<int> StrategyOnOwnRoot(string name)
    {
        // The market hours and instrument are created only when the create answers 200. Later
        // calls in the same run skip straight to making the strategy.
        if ((await program.Send("CreateMarketHoursCommand", new { name = "RulesAlwaysOpen", timezone = "Taipei Standard Time", tradingSessions = Array.Empty<object>() })).Status == HttpStatusCode.OK)
            await program.Ok("CreateInstrumentCommand", new
            {
                symbolRoot = Root, marketHoursName = "RulesAlwaysOpen", displayName = "rules test root", exchange = "TAIFEX", currentContractMonth = "202612", numOfDisplayContracts = 2,
                tradingSymbolRoots = Array.Empty<string>(), commission = 50m, slippagePoint = 1m, priceTick = 1m, bigPointValue = 50m, currency = "TWD", initialCapital = 1000000m, margin = 100000m,
                enableDisplay = true, enableTrading = true,
            });
        // NewStrategy also tries its own TX setup before creating the strategy on this root.
        return await program.NewStrategy(name, symbolRoot: Root);
    }

    /// <summary>The strategy's internal orders, oldest first, as "symbol bs qty type price".</summary>
    private async Task<List<string>> Orders(int strategyId)
    {
        // Reads the orders straight from the program's services in a new scope, as no request
        // lists them.
        using var scope = program.Factory.Services.CreateScope();
        var orders = await scope.ServiceProvider.GetRequiredService<IUnitOfWork>().InternalOrderRepository.GetQueryable().AsNoTracking()
            .Where(o => o.StrategyId == StrategyId.From(strategyId)).ToListAsync();
        // Sorted by creation time after loading. Price is formatted with 0.##, so 20000 prints
        // without decimals.
        return orders.OrderBy(o => o.CreatedDatetime).Select(o => $"{o.Symbol.Value} {o.Bs.Name} {o.Qty} {o.OrderType.Name} {o.Price:0.##}").ToList();
    }

    /// <summary>Writes an event log through the program's own unit of work, then moves it back the given number of days.</summary>
    private async Task AddEventLog(EventLevel level, EventName name, string description, int daysAgo)
    {
        // Uses the program's own unit of work, so the row goes through the same save path as the
        // program's logs.
        using var scope = program.Factory.Services.CreateScope();
        var unitOfWork = scope.ServiceProvider.GetRequiredService<IUnitOfWork>();
        // The log is created with the current time, which the bulk update below shifts back.
        var log = EventLogEntity.Create(UserAccount.Administrator, IpAddress.Localhost, level, name, RequestId.New(), nameof(RulesAndLogsTests), string.Empty, description);
        unitOfWork.EventLogRepository.Add(log);
        await unitOfWork.CommitAsync();
        // This update runs against the stored row by its id, so it must follow the commit. It
        // moves the time back by daysAgo, e.g. 11 for a row that must look 11 days old.
        await unitOfWork.EventLogRepository.BulkUpdateAsync(e => e.Id == log.Id, set => set.SetProperty(e => e.Datetime, log.Datetime.AddDays(-daysAgo)));
    }
}
