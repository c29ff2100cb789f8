/*
 * Sends user, token, market-hours, instrument and tradable-root commands and queries through the
 * shared fixture, then compares the JSON replies or exact error messages. These tests use fixed
 * names such as strategist-a, Taifex-A, ZZA and ZQA and delete what they create. Their duplicate
 * and in-use checks rely on rows that already exist, such as the 全時段 and 美國期貨 market-hours groups,
 * the TX instrument and the TXF root.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Text.Json.Nodes;

namespace StrategyCenter.Tests;

/// <summary>Users and their tokens.</summary>
[Collection(nameof(ProgramCollection))]
public sealed class UserTests(ProgramFixture program)
{
    [Fact]
    public async Task A_generated_token_lasts_the_days_asked_for_and_authenticates_requests()
    {
        var token = (await program.Ok("GenerateTokenCommand", new { account = "test001", expiryDays = 30 }))["accessToken"]!.GetValue<string>();
        // The expiry must fall within the minute before thirty days from now, which allows for the
        // time between issuing the token and this check.
        Assert.InRange(new JwtSecurityTokenHandler().ReadJwtToken(token).ValidTo, DateTime.UtcNow.AddDays(30).AddMinutes(-1), DateTime.UtcNow.AddDays(30));
        // The generated token authenticates a request just as the configured one does.
        Assert.Equal(HttpStatusCode.OK, (await program.Send("ListInstrumentsQuery", new { }, bearer: token)).Status);

        // An unknown account is refused with its name in 「」 brackets.
        Assert.Equal("帳號「nobody」不存在", await program.Error("GenerateTokenCommand", new { account = "nobody", expiryDays = 30 }));
    }

    [Fact]
    public async Task An_administrator_manages_a_strategist_who_logs_in_with_a_changed_password()
    {
        var created = await program.Ok("CreateUserCommand", new { account = "strategist-a", password = "first1", name = "Strategist A", role = "Strategist" });
        Assert.Equal("Strategist", created["role"]!.GetValue<string>());
        Assert.Equal("Strategist A", (await program.Ok("GetUserQuery", new { account = "strategist-a" }))["name"]!.GetValue<string>());
        // The role filter lists the new strategist.
        Assert.Contains("strategist-a", Accounts(await program.Ok("ListUsersQuery", new { role = "Strategist" })));

        await program.Ok("UpdateUserCommand", new { account = "strategist-a", name = "Renamed", enableUpload = false, readableStrategies = new[] { 7 } });
        var updated = await program.Ok("GetUserQuery", new { account = "strategist-a" });
        // One update changes the name, the upload flag and the readable strategies together.
        Assert.Equal(("Renamed", false, 7), (updated["name"]!.GetValue<string>(), updated["enableUpload"]!.GetValue<bool>(), updated["readableStrategies"]![0]!.GetValue<int>()));
        // The user reply carries no password field.
        Assert.Null(updated["password"]);

        // A short password such as abc fails the strength rule, while second2 passes it.
        Assert.Equal("密碼強度須滿足規則", await program.Error("UpdatePasswordCommand", new { account = "strategist-a", newPassword = "abc" }));
        await program.Ok("UpdatePasswordCommand", new { account = "strategist-a", newPassword = "second2" });
        // After the change the old password is refused with 400, and the new one logs in with a
        // token that works for queries.
        Assert.Equal(HttpStatusCode.BadRequest, (await program.Send("LoginUserCommand", new { account = "strategist-a", password = "first1" }, bearer: "")).Status);
        var (loginStatus, login) = await program.Send("LoginUserCommand", new { account = "strategist-a", password = "second2" }, bearer: "");
        Assert.Equal(HttpStatusCode.OK, loginStatus);
        Assert.Equal(HttpStatusCode.OK, (await program.Send("ListInstrumentsQuery", new { }, bearer: login!["accessToken"]!.GetValue<string>())).Status);

        await program.Ok("DeleteUserCommand", new { account = "strategist-a" });
        // Reading the deleted user gives 400.
        Assert.Equal(HttpStatusCode.BadRequest, (await program.Send("GetUserQuery", new { account = "strategist-a" })).Status);
        Assert.DoesNotContain("strategist-a", Accounts(await program.Ok("ListUsersQuery", new { })));

        // Only known roles are accepted, and Boss is not one of them.
        Assert.Equal("不存在此用戶角色", await program.Error("CreateUserCommand", new { account = "boss-a", password = "secret1", name = "Boss", role = "Boss" }));
    }

    /// <summary>
    /// Reads the account of each user in a list reply.
    /// </summary>
    private static IEnumerable<string> Accounts(JsonNode users) => users.AsArray().Select(u => u!["account"]!.GetValue<string>());
}

/// <summary>Market hours, instruments and trading symbol roots.</summary>
[Collection(nameof(ProgramCollection))]
public sealed class ReferenceDataTests(ProgramFixture program)
{
    [Fact]
    public async Task Market_hours_are_created_listed_updated_and_deleted_in_a_known_time_zone()
    {
        var sessions = new[] { new { dayOfWeek = "Monday", openingTime = "08:45:00", closingTime = "13:45:00" } };
        // Time zones are given as Windows ids such as Taipei Standard Time, and the same id comes
        // back.
        var created = await program.Ok("CreateMarketHoursCommand", new { name = "Taifex-A", timezone = "Taipei Standard Time", tradingSessions = sessions });
        Assert.Equal("Taipei Standard Time", created["timezone"]!.GetValue<string>());

        var listed = (await program.Ok("ListMarketHoursQuery", new { })).AsArray().Single(m => m!["name"]!.GetValue<string>() == "Taifex-A")!;
        Assert.Equal(("Monday", "08:45:00"), (listed["tradingSessions"]![0]!["dayOfWeek"]!.GetValue<string>(), listed["tradingSessions"]![0]!["openingTime"]!.GetValue<string>()));

        // A closing time earlier than the opening time is accepted, here 15:00 to 05:00.
        var nightSession = new[] { new { dayOfWeek = "Tuesday", openingTime = "15:00:00", closingTime = "05:00:00" } };
        // The update replaces both the time zone and the session list, and the group is found
        // again by name.
        await program.Ok("UpdateMarketHoursCommand", new { name = "Taifex-A", timezone = "Tokyo Standard Time", tradingSessions = nightSession });
        var updated = (await program.Ok("ListMarketHoursQuery", new { })).AsArray().Single(m => m!["name"]!.GetValue<string>() == "Taifex-A")!;
        Assert.Equal(("Tokyo Standard Time", "Tuesday"), (updated["timezone"]!.GetValue<string>(), updated["tradingSessions"]![0]!["dayOfWeek"]!.GetValue<string>()));

        await program.Ok("DeleteMarketHoursCommand", new { name = "Taifex-A" });
        Assert.DoesNotContain("Taifex-A", (await program.Ok("ListMarketHoursQuery", new { })).AsArray().Select(m => m!["name"]!.GetValue<string>()));

        // Creating a group whose name already exists is refused; 全時段 exists before this test runs.
        Assert.Equal("交易時間群組「全時段」已存在", await program.Error("CreateMarketHoursCommand", new { name = "全時段", timezone = "GMT Standard Time", tradingSessions = sessions }));
        // A time zone id that cannot be resolved is refused, and the id is echoed in the message.
        Assert.Equal("無效的時區: Mars/Olympus", await program.Error("CreateMarketHoursCommand", new { name = "Mars-A", timezone = "Mars/Olympus", tradingSessions = sessions }));
        // A group still used by an instrument cannot be deleted.
        Assert.Equal("仍有商品正在使用交易時間群組「美國期貨」", await program.Error("DeleteMarketHoursCommand", new { name = "美國期貨" }));
    }

    [Fact]
    public async Task An_instrument_is_created_read_through_the_cache_updated_and_deleted()
    {
        var created = await program.Ok("CreateInstrumentCommand", new
        {
            symbolRoot = "ZZA", marketHoursName = "全時段", displayName = "Test A", exchange = "TAIFEX", currentContractMonth = "202612",
            numOfDisplayContracts = 2, tradingSymbolRoots = new[] { "ZZA" }, commission = 50m, slippagePoint = 1m, priceTick = 1m,
            bigPointValue = 200m, currency = "TWD", initialCapital = 1000000m, margin = 100000m, enableDisplay = true, enableTrading = true,
        });
        // The instrument's id is its symbol root.
        Assert.Equal(("ZZA", "202612"), (created["id"]!.GetValue<string>(), created["currentContractMonth"]!.GetValue<string>()));
        Assert.Equal("全時段", (await program.Ok("GetInstrumentQuery", new { symbolRoot = "ZZA" }))["marketHours"]!["name"]!.GetValue<string>());
        Assert.Contains("ZZA", (await program.Ok("ListInstrumentsQuery", new { })).AsArray().Select(i => i!["id"]!.GetValue<string>()));

        // The update clears the cached copy, so the next read sees it.
        await program.Ok("UpdateInstrumentCommand", new { symbolRoot = "ZZA", marketHoursName = "美國期貨", displayName = "Renamed A", currentContractMonth = "202703", enableTrading = false });
        var read = await program.Ok("GetInstrumentQuery", new { symbolRoot = "ZZA" });
        Assert.Equal(("Renamed A", "202703", false, "美國期貨"), (read["displayName"]!.GetValue<string>(), read["currentContractMonth"]!.GetValue<string>(), read["enableTrading"]!.GetValue<bool>(), read["marketHours"]!["name"]!.GetValue<string>()));

        await program.Ok("DeleteInstrumentCommand", new { symbolRoot = "ZZA" });
        // After deletion the lookup fails in the same way as for a root that never existed.
        Assert.Equal("商品「ZZA」不存在", await program.Error("GetInstrumentQuery", new { symbolRoot = "ZZA" }));

        // An existing symbol root cannot be created again.
        Assert.Equal("商品「TX」已存在", await program.Error("CreateInstrumentCommand", new { symbolRoot = "TX", marketHoursName = "全時段", displayName = "TX", exchange = "TAIFEX", tradingSymbolRoots = new[] { "TXF" }, currency = "TWD" }));
        Assert.Equal("商品「XYZ」不存在", await program.Error("GetInstrumentQuery", new { symbolRoot = "XYZ" }));
    }

    [Fact]
    public async Task Trading_symbol_roots_are_created_upper_cased_listed_renamed_and_deleted()
    {
        // A lower-case root is stored and returned upper-cased.
        Assert.Equal("ZQA", (await program.Ok("CreateTradingSymbolRootsCommand", new { symbolRoot = "zqa", name = "Test root" }))["symbolRoot"]!.GetValue<string>());
        await program.Ok("UpdateTradingSymbolRootsCommand", new { symbolRoot = "ZQA", name = "Renamed root" });
        Assert.Equal("Renamed root", Roots(await program.Ok("ListTradingSymbolRootsQuery", new { }))["ZQA"]);

        await program.Ok("DeleteTradingSymbolRootsCommand", new { symbolRoot = "ZQA" });
        Assert.DoesNotContain("ZQA", Roots(await program.Ok("ListTradingSymbolRootsQuery", new { })).Keys);

        // txf collides with the existing TXF, so the duplicate check works on the upper-cased
        // root.
        Assert.Equal("「TXF」已存在可交易商品根中", await program.Error("CreateTradingSymbolRootsCommand", new { symbolRoot = "txf", name = "Duplicate" }));
    }

    /// <summary>
    /// Maps each root to its name; ToDictionary would throw if the list held the same root twice.
    /// </summary>
    private static Dictionary<string, string> Roots(JsonNode roots) =>
        roots.AsArray().ToDictionary(r => r!["symbolRoot"]!.GetValue<string>(), r => r!["name"]!.GetValue<string>());
}

