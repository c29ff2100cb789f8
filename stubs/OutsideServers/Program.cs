// Local stand-in for the outside servers the program calls (quote hub, quote/history HTTP API,
// settlement-price API, webhook receiver, Betamatrix order history). Not part of the product.
// It answers only from the data it is given: the JSON file named by the DataFile setting
// (re-read on each request) with values posted to /data/... laid over it.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.SignalR;

// Registers one singleton Store that the endpoints and the QuoteHub share. The /data routes feed
// it; the quote, history, settlement-price and StrategyDetail routes read from it; the webhook
// route and the hub's notifier methods append to its recorded lists, which /recorded returns and
// clears. Each recorded list keeps at most 10000 items and drops the oldest first. Quotes are
// stamped with the request time or a bar time, so every history bar repeats the one stored price
// entry at a time aligned to the step.
var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSignalR();
builder.Services.AddSingleton<Store>();
var app = builder.Build();

app.MapHub<QuoteHub>("/ws");

// Data feeding: a posted key (symbol, date, id) replaces that key's value from the file or an earlier post.
app.MapGet("/data", (Store s) => new { prices = s.Section("prices"), settlements = s.Section("settlements"), betamatrix = s.Section("betamatrix") });
app.MapPost("/data/prices", (JsonObject body, Store s) => s.Merge("prices", body));
app.MapPost("/data/settlements/{date}", (string date, JsonArray body, Store s) => s.Merge("settlements", new JsonObject { [date] = body.DeepClone() }));
app.MapPost("/data/betamatrix/{id}", (string id, JsonArray body, Store s) => s.Merge("betamatrix", new JsonObject { [id] = body.DeepClone() }));
app.MapDelete("/data", (Store s) => s.ClearPosted());

app.MapGet("/quote", (string symbol, Store s) =>
    s.Quote(symbol, DateTimeOffset.UtcNow) is { } q ? Results.Ok(new[] { q }) : Results.NotFound());

app.MapGet("/history", (string symbol, string? resolution, long? from, long? to, Store s) =>
{
    var bars = new List<Quote>();
    if (s.Price(symbol) is not { } entry) return bars;
    long step = resolution?.ToUpperInvariant() switch
    {
        "D" or "1D" => 86400,
        var r when long.TryParse(r, out var m) && m > 0 => m * 60,
        _ => 60,
    };
    long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), end = Math.Min(to ?? now, now), start = from ?? end - 120;
    for (var t = start - ((start % step) + step) % step; t <= end && bars.Count < 10000; t += step)
        bars.Add(Store.MakeQuote(symbol, entry, DateTimeOffset.FromUnixTimeSeconds(t)));
    return bars;
});

app.MapGet("/api/market_info/settlement_price", (string? date, Store s) =>
{
    date ??= DateTime.UtcNow.ToString("yyyy-MM-dd");
    var rows = (s.Section("settlements").GetValueOrDefault(date) as JsonArray)?.Deserialize<Settlement[]>(Store.JsonOptions) ?? [];
    return rows.Select(r => r with { date = r.date ?? date });
});

app.MapGet("/RestfulApi/index.php/StrategyDetail/{id}", (string id, Store s) =>
{
    var records = s.Section("betamatrix").GetValueOrDefault(id) as JsonArray;
    return new { header = new { status = records is not null }, body = new { idx = id, record = records ?? [] } };
});

app.MapPost("/webhook", Webhook);
app.MapPost("/webhook/{**rest}", Webhook);
app.MapGet("/recorded", (Store s) => s.Recorded());
app.MapDelete("/recorded", (Store s) => s.ClearRecorded());

app.Run();

static async Task<IResult> Webhook(HttpRequest req, Store s)
{
    var raw = await new StreamReader(req.Body).ReadToEndAsync();
    JsonNode? body;
    try { body = JsonNode.Parse(raw); } catch (JsonException) { body = JsonValue.Create(raw); }
    s.Record(s.Webhooks, new { path = req.Path.Value, headers = req.Headers.ToDictionary(h => h.Key, h => h.Value.ToString()), body, utc = DateTime.UtcNow });
    return Results.Ok();
}

record Quote(string Symbol, DateTime DateTime, long Time, decimal Open, decimal High, decimal Low, decimal Close, decimal Volume, decimal Bid, decimal Ask);

record Settlement(string? date, string? contract_month, string? contract, decimal settlement_price);

sealed class QuoteHub(Store store) : Hub
{
    public Quote[] GetRealtimePriceAsync(string[]? symbols) =>
        (symbols ?? []).Select(sym => store.Quote(sym, DateTimeOffset.UtcNow)).OfType<Quote>().ToArray();

    // Methods the strategist notifier invokes on the same connection: accepted and recorded.
    public Task PositionChanged(JsonElement entry) => Record(nameof(PositionChanged), entry);
    public Task OrderExecuted(JsonElement transaction) => Record(nameof(OrderExecuted), transaction);
    public Task SendMessage(JsonElement strategyId, JsonElement message) => Record(nameof(SendMessage), strategyId, message);
    public Task Heartbeat(JsonElement time) => Record(nameof(Heartbeat), time);

    Task Record(string method, params JsonElement[] args)
    {
        store.Record(store.HubCalls, new { method, args = args.Select(a => a.Clone()).ToArray(), utc = DateTime.UtcNow });
        return Task.CompletedTask;
    }
}

sealed class Store(IConfiguration config, IHostEnvironment env)
{
    public static readonly JsonSerializerOptions JsonOptions = new() { NumberHandling = JsonNumberHandling.AllowReadingFromString };
    static readonly JsonDocumentOptions FileOptions = new() { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
    readonly Lock _lock = new();
    readonly Dictionary<string, JsonObject> _posted = new();
    public readonly List<object> Webhooks = [], HubCalls = [];

    // One section of the data: the file's keys with posted keys laid over them.
    public Dictionary<string, JsonNode?> Section(string name)
    {
        var path = Path.Combine(env.ContentRootPath, config["DataFile"] ?? "data.json");
        var file = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path), documentOptions: FileOptions)?[name] as JsonObject : null;
        var result = new Dictionary<string, JsonNode?>(StringComparer.OrdinalIgnoreCase);
        foreach (var (key, value) in file ?? []) result[key] = value;
        lock (_lock)
            foreach (var (key, value) in _posted.GetValueOrDefault(name) ?? []) result[key] = value?.DeepClone();
        return result;
    }

    public Dictionary<string, JsonNode?> Merge(string name, JsonObject values)
    {
        lock (_lock)
        {
            var section = _posted.TryGetValue(name, out var o) ? o : _posted[name] = new JsonObject();
            foreach (var (key, value) in values) section[key] = value?.DeepClone();
        }
        return Section(name);
    }

    public IResult ClearPosted() { lock (_lock) _posted.Clear(); return Results.Ok(); }

    public JsonObject? Price(string symbol) => Section("prices").GetValueOrDefault(symbol) as JsonObject;

    public Quote? Quote(string symbol, DateTimeOffset time) => Price(symbol) is { } entry ? MakeQuote(symbol, entry, time) : null;

    // open/high/low default to close when absent; volume/bid/ask default to 0.
    public static Quote MakeQuote(string symbol, JsonObject e, DateTimeOffset t)
    {
        var close = Num(e, "close", 0);
        return new(symbol, t.UtcDateTime, t.ToUnixTimeMilliseconds(), Num(e, "open", close), Num(e, "high", close),
            Num(e, "low", close), close, Num(e, "volume", 0), Num(e, "bid", 0), Num(e, "ask", 0));
    }

    static decimal Num(JsonObject e, string field, decimal fallback) =>
        e[field] is JsonValue v && decimal.TryParse(v.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : fallback;

    public void Record(List<object> list, object item)
    {
        lock (_lock) { if (list.Count >= 10000) list.RemoveAt(0); list.Add(item); }
    }

    public object Recorded() { lock (_lock) return new { webhooks = Webhooks.ToArray(), hubCalls = HubCalls.ToArray() }; }

    public IResult ClearRecorded() { lock (_lock) { Webhooks.Clear(); HubCalls.Clear(); } return Results.Ok(); }
}
