using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StrategyCenter.Tests;

[CollectionDefinition(nameof(ProgramCollection))]
public sealed class ProgramCollection : ICollectionFixture<ProgramFixture>;

/// <summary>
/// The program as its start joins it, on a fresh PostgreSQL database, with the outside-server
/// stand-in on a free local port. The scheduler is set never to fire, so tests run the jobs themselves.
/// </summary>
public sealed class ProgramFixture : IAsyncLifetime
{
    public const string Never = "0 0 31 2 *";
    public static readonly string Database = Environment.GetEnvironmentVariable("STRATEGYCENTER_TEST_DB") ?? "strategycenter_test";

    public string StubUrl { get; } = $"http://127.0.0.1:{FreePort()}";
    public HttpClient Stub { get; private set; } = null!;
    public WebApplicationFactory<Program> Factory { get; private set; } = null!;
    public HttpClient Client { get; private set; } = null!;
    /// <summary>The token LoginUserCommand gave the seeded administrator test001.</summary>
    public string Token { get; private set; } = "";

    public async Task InitializeAsync()
    {
        var stub = Assembly.Load("OutsideServers").EntryPoint!;
        _ = Task.Factory.StartNew(() => stub.Invoke(null, [new[] { "--urls", StubUrl, "--DataFile", "none.json" }]), TaskCreationOptions.LongRunning);
        Stub = new HttpClient { BaseAddress = new Uri(StubUrl) };
        await Eventually(async () => (await Stub.GetAsync("/recorded")).IsSuccessStatusCode);

        await RecreateDatabase(Database);
        Factory = Start(new Dictionary<string, string?>());
        Client = Factory.CreateClient();
        Token = (await Ok("LoginUserCommand", new { account = "test001", password = "@test001" }))["accessToken"]!.GetValue<string>();
    }

    /// <summary>The program on the fixture's database and stand-in, with settings changed as given.</summary>
    public WebApplicationFactory<Program> Start(IDictionary<string, string?> settings, string? database = null)
    {
        var all = new Dictionary<string, string?>
        {
            ["PersistenceOptions:PostgreSqlOptions:ConnectionString"] = EncryptConnectionString(database ?? Database),
            ["UseRealtimePrice"] = "true",
            ["Organization"] = "SeldeVia",
            ["QuoteConfigs:SignalRApi"] = StubUrl,
            ["QuoteConfigs:TvApi"] = StubUrl + "/",
            ["MarketDataApi"] = StubUrl,
            ["BetamatrixApi"] = StubUrl,
            ["WebhookOptions:Urls:0"] = StubUrl + "/webhook",
        };
        foreach (var job in new[] { "MatchUpOrdersJob", "ExecuteContractRollRulesJob", "ExecuteContractSettlementRulesJob", "CheckAbnormalStrategyJob", "SignalrHeartbeatJob", "ScheduleSettlementJob", "CalculatePortfoliosJob", "CalculatePerformanceOverviewsJob", "ArchivePositionChangeLogsJob", "UpdateInitialCapitalJob", "PerformanceEvaluationJob", "CleanEventLogsJob" })
            all[$"Jobs:{job}"] = Never;
        foreach (var (key, value) in settings)
            all[key] = value;

        return new WebApplicationFactory<Program>().WithWebHostBuilder(host =>
        {
            foreach (var (key, value) in all)
                host.UseSetting(key, value);
        });
    }

    /// <summary>
    /// Sends a request of StrategyCenter.Core through the program's HTTP surface, with the given bearer
    /// token (the fixture's login token when none is given; none at all when it is empty).
    /// </summary>
    public async Task<(HttpStatusCode Status, JsonNode? Json)> Send(string requestName, object body, string? bearer = null, HttpClient? client = null)
    {
        using var message = new HttpRequestMessage(HttpMethod.Post, $"/api/{requestName}") { Content = JsonContent.Create(body) };
        if ((bearer ?? Token) is { Length: > 0 } token)
            message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        var response = await (client ?? Client).SendAsync(message);
        var text = await response.Content.ReadAsStringAsync();
        return (response.StatusCode, text.Length == 0 ? null : JsonNode.Parse(text));
    }

    /// <summary>Sends the request and returns its value, failing the test unless it answers 200.</summary>
    public async Task<JsonNode> Ok(string requestName, object body)
    {
        var (status, json) = await Send(requestName, body);
        Assert.True(status == HttpStatusCode.OK, $"{requestName}: {status} {json?.ToJsonString()}");
        return json!;
    }

    /// <summary>Sends the request and returns the message of the domain error it must answer with (400).</summary>
    public async Task<string> Error(string requestName, object body, string? bearer = null)
    {
        var (status, json) = await Send(requestName, body, bearer);
        Assert.Equal(HttpStatusCode.BadRequest, status);
        return json!["message"]!.GetValue<string>();
    }

    /// <summary>The name with a random suffix, 24 characters long, so runs on one database do not clash.</summary>
    public static string Unique(string name) => $"{name}-{Guid.NewGuid():N}"[..24];

    /// <summary>
    /// Runs the action against a second start of the program with settings changed (e.g. another
    /// Organization), then puts the shared settings back as the fixture's own start read them.
    /// </summary>
    public async Task With(IDictionary<string, string?> settings, Func<WebApplicationFactory<Program>, Task> action)
    {
        var other = Start(settings);
        try
        {
            _ = other.Services;
            await action(other);
        }
        finally
        {
            await other.DisposeAsync();
            StrategyCenter.Core.Domain.Common.ConfigurationHelper.Initialize(Factory.Services.GetRequiredService<Microsoft.Extensions.Configuration.IConfiguration>());
        }
    }

    /// <summary>
    /// Makes TX tradable at any hour with current contract month 202612 (market hours "AlwaysOpen",
    /// which has no sessions), then creates a strategy of test001 on TX and waits for its ten
    /// performance overview rows. Returns the new strategy's id.
    /// </summary>
    public async Task<int> NewStrategy(string name, int maxPosition = 5, string symbolRoot = "TX", string account = "test001")
    {
        if ((await Send("CreateMarketHoursCommand", new { name = "AlwaysOpen", timezone = "Taipei Standard Time", tradingSessions = Array.Empty<object>() })).Status == HttpStatusCode.OK)
            await Ok("UpdateInstrumentCommand", new { symbolRoot = "TX", marketHoursName = "AlwaysOpen", enableTrading = true, enableDisplay = true, currentContractMonth = "202612" });
        var strategy = await Ok("CreateStrategyCommand", new { account, name, displayName = name, symbolRoot, description = "test", barInterval = 1, barType = "Minutes", maxPosition, maxOrderMultiplier = 3 });
        var id = strategy["id"]!.GetValue<int>();
        await Eventually(async () => (await Send("PerformanceComparisonQuery", new { account, strategyId = id, hasReadPermission = true })).Status == HttpStatusCode.OK);
        return id;
    }

    /// <summary>
    /// Reports the strategy's position in the symbol and waits until its internal orders are done: the
    /// next change is measured against the transactions, which the fill writes in the background.
    /// </summary>
    public async Task<JsonNode> ChangePosition(int strategyId, int target, decimal price = 20000, string symbol = "TX-2612")
    {
        var log = await Ok("CreatePositionChangeLogCommand", new { account = "test001", strategyId, symbol, targetPosition = target, price, orderType = "Limit" });
        await Eventually(async () =>
        {
            using var scope = Factory.Services.CreateScope();
            var orders = scope.ServiceProvider.GetRequiredService<IUnitOfWork>().InternalOrderRepository.GetQueryable().Where(o => o.StrategyId == StrategyId.From(strategyId));
            return await orders.AnyAsync() && await orders.AllAsync(o => o.Status == OrderStatus.Done);
        });
        return log;
    }

    /// <summary>Gives the stand-in a price for the symbol (bars and quotes are made from it).</summary>
    public async Task SetPrice(string symbol, decimal close, decimal bid, decimal ask, decimal? high = null, decimal? low = null) =>
        (await Stub.PostAsJsonAsync("/data/prices", new Dictionary<string, object> { [symbol] = new { close, bid, ask, high = high ?? close, low = low ?? close } })).EnsureSuccessStatusCode();

    /// <summary>Runs a scheduled job the way the scheduler does: resolved from the program's services in a scope.</summary>
    public async Task Run<TJob>(WebApplicationFactory<Program>? factory = null) where TJob : Coravel.Invocable.IInvocable
    {
        using var scope = (factory ?? Factory).Services.CreateScope();
        await scope.ServiceProvider.GetRequiredService<TJob>().Invoke();
    }

    public async Task<JsonObject> Recorded() => (await Stub.GetFromJsonAsync<JsonObject>("/recorded"))!;

    /// <summary>Waits for asynchronous work (domain events run in the background) to show.</summary>
    public static async Task Eventually(Func<Task<bool>> condition, int seconds = 20)
    {
        for (var deadline = DateTime.UtcNow.AddSeconds(seconds); !await Safe(condition); await Task.Delay(200))
            Assert.True(DateTime.UtcNow < deadline, "the condition did not come true in time");
    }

    public async Task DisposeAsync()
    {
        await Factory.DisposeAsync();
    }

    private static async Task<bool> Safe(Func<Task<bool>> condition)
    {
        try { return await condition(); }
        catch (HttpRequestException) { return false; }
    }

    public static string ConnectionString(string database) =>
        $"Host=localhost;Port=5432;Database={database};Username=postgres;Password=postgres";

    public static async Task RecreateDatabase(string database)
    {
        await using var connection = new NpgsqlConnection(ConnectionString("postgres"));
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{database}\" WITH (FORCE); CREATE DATABASE \"{database}\";", connection);
        await command.ExecuteNonQueryAsync();
    }

    /// <summary>The settings hold the connection string AES-encrypted, in the form EncryptHelper decrypts.</summary>
    public static string EncryptConnectionString(string database)
    {
        using var aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes("AES_KEY_16_CHARS");
        aes.IV = Encoding.UTF8.GetBytes("AES_IV_16_CHARS_");
        var plain = Encoding.UTF8.GetBytes(ConnectionString(database));
        return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
    }

    private static int FreePort()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }
}
