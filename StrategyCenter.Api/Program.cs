/*
 * Builds the web host, seeds the database, schedules every job class of the jobs assembly, and
 * serves one POST endpoint that runs a request of StrategyCenter.Core chosen by its class name. A
 * call to that endpoint passes through request lookup, a bearer-token check, body parsing and
 * deserialization, then MediatR, and ToHttpResult turns the response into an HTTP result.
 * Configure sets up the JSON options for writing responses. The request-reading options get the
 * same setup plus UtcDateTimeConverter.
 */
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Coravel;
using Coravel.Invocable;
using MediatR;
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Jobs;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases;
using StrategyCenter.Core.UseCases.InternalOrders.CreateSimulatedInternalOrders;
using StrategyCenter.Core.UseCases.Transactions.Import;
using StrategyCenter.Infrastructure.Authentication;
using StrategyCenter.Infrastructure.Caching;
using StrategyCenter.Infrastructure.Events;
using StrategyCenter.Infrastructure.MarketData;
using StrategyCenter.Infrastructure.Persistence;
using StrategyCenter.Infrastructure.SignalR;
using StrategyCenter.Infrastructure.TradingSignal;

var builder = WebApplication.CreateBuilder(args);

// The settings are read before any part registers, since persistence reads them while registering.
ConfigurationHelper.Initialize(builder.Configuration);
builder.Services.AddDomain().AddUseCases().AddCoravelJob()
    .AddPersistence().AddDomainEvents().AddCaching().AddAuthenticationHelper()
    .AddMarketDataProvider().AddSignalRServices().AddSignalNotifier();
builder.Services.AddHttpClient();
// The setting is read inside the lambda, so it is looked up when a client is configured, not while
// services register.
builder.Services.AddHttpClient("TvApi", client => client.BaseAddress = new Uri(builder.Configuration["QuoteConfigs:TvApi"]!));
// The trailing slash keeps the configured path when a relative request path is added; without it
// that path's last segment would be replaced.
builder.Services.AddHttpClient("SignalR", client => client.BaseAddress = new Uri(builder.Configuration["QuoteConfigs:SignalRApi"] + "/"));
// Responses written by Results.Ok use these options, so enums go out as names, domain values as
// their plain values, and password hashes are dropped.
builder.Services.ConfigureHttpJsonOptions(options => Configure(options.SerializerOptions));

var app = builder.Build();

using (var scope = app.Services.CreateScope())
{
    // The context is resolved in its own scope and disposed afterwards, so initialization ends
    // before the host starts taking requests.
    DbInitializer.Initialize(scope.ServiceProvider.GetRequiredService<SqlDbContext>());
}

// Opens the quote hub connection now (when realtime prices are on), so a missing hub fails the start.
app.Services.GetRequiredService<IQuoteProvider>();

// Each job runs on its setting under Jobs: a cron string, or a number of seconds; each run is logged.
var jobLogger = app.Services.GetRequiredService<ILogger<IInvocable>>();
app.Services.UseScheduler(scheduler =>
{
    // Every class in that assembly that implements IInvocable is scheduled, so each such class
    // needs a Jobs:{ClassName} setting.
    foreach (var job in typeof(MatchUpOrdersJob).Assembly.GetTypes().Where(t => t.IsClass && typeof(IInvocable).IsAssignableFrom(t)))
    {
        // A missing setting stops the start here rather than leaving a job silently unscheduled.
        var cadence = app.Configuration[$"Jobs:{job.Name}"] ?? throw new InvalidOperationException($"Jobs:{job.Name} is not set");
        // A whole number such as "30" means every 30 seconds; any other text, e.g. "0 * * * *", is
        // given to Cron. PreventOverlapping, keyed by the job's name, skips a run while the
        // previous run of that job is still going.
        var scheduled = scheduler.ScheduleInvocableType(job);
        (int.TryParse(cadence, out var seconds) ? scheduled.EverySeconds(seconds) : scheduled.Cron(cadence))
            .PreventOverlapping(job.Name)
            .When(() =>
            {
                // The predicate always returns true, so it only logs and never holds a run back.
                jobLogger.LogInformation("Running {Job}", job.Name);
                return Task.FromResult(true);
            });
    }
});

// The requests of StrategyCenter.Core by class name.
var requestTypes = typeof(ICommand<>).Assembly.GetTypes()
    .Where(type => type.IsClass && type.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IRequest<>)))
    .ToDictionary(type => type.Name, StringComparer.OrdinalIgnoreCase);
// The request-reading options use Web defaults, so property names match in any letter case.
// UtcDateTimeConverter is added only here, so it does not affect how response times are written.
var jsonOptions = Configure(new JsonSerializerOptions(JsonSerializerDefaults.Web));
jsonOptions.Converters.Add(new UtcDateTimeConverter());

// The route segment is the request's class name, matched in any letter case.
app.MapPost("/api/{requestName}", async (string requestName, HttpRequest http, ISender sender, IJwtAuthenticator authenticator, CancellationToken cancellationToken) =>
{
    // An unknown name gets 404 before any token check.
    if (!requestTypes.TryGetValue(requestName, out var requestType))
        return Results.NotFound();

    // Only a header that starts with exactly "Bearer " yields a token, e.g. "Bearer abc" gives
    // "abc"; any other header gives an empty token to validate.
    var token = http.Headers.Authorization.ToString() is var header && header.StartsWith("Bearer ") ? header["Bearer ".Length..] : string.Empty;
    // LoginUserCommand is the one request taken without a valid token.
    if (requestType != typeof(LoginUserCommand) && !authenticator.ValidateToken(token, out _))
        return Results.Unauthorized();

    JsonObject body;
    try
    {
        var text = await new StreamReader(http.Body).ReadToEndAsync(cancellationToken);
        // A blank body counts as {} so requests without parameters need no body. AsObject throws
        // InvalidOperationException for an array or a bare value, which turns into a 400.
        body = string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text)!.AsObject();
    }
    catch (Exception exception) when (exception is JsonException or InvalidOperationException)
    {
        return Results.BadRequest(new { exception.Message });
    }

    // ToImportCommand returns either the command or an IResult for a bad row, which the next check
    // sends back unchanged.
    object? request = requestType == typeof(ImportTransactionsCommand)
        ? ToImportCommand(body, jsonOptions)
        : body.Deserialize(requestType, jsonOptions);
    if (request is IResult invalid)
        return invalid;

    return ToHttpResult(await sender.Send(request!, cancellationToken));
});

app.Run();

static JsonSerializerOptions Configure(JsonSerializerOptions options)
{
    // IgnoreCycles writes null for an object already being written higher up, so loops between
    // entities do not make serialization throw.
    options.ReferenceHandler = ReferenceHandler.IgnoreCycles;
    // A user's password hash never leaves the program.
    options.TypeInfoResolver = new DefaultJsonTypeInfoResolver
    {
        Modifiers = { info => info.Properties.Where(p => p.PropertyType == typeof(UserPassword)).ToList().ForEach(p => info.Properties.Remove(p)) }
    };
    // Enums are written and read by name.
    options.Converters.Add(new JsonStringEnumConverter());
    options.Converters.Add(new DomainValueJsonConverter());
    return options;
}

// A Result is its value, or 400 with its error's message; so is a position change.
static IResult ToHttpResult(object? response)
{
    // PositionChangeResult is not a Result<>, so it is matched first.
    if (response is PositionChangeResult change)
        return change.Error is { } changeError ? Results.BadRequest(new { changeError.Message }) : Results.Ok(change.PositionChangeLog);

    // T is unknown here, so the members are read by reflection; Result<object> only supplies their
    // names. A failed Result<StrategyEntity> gives 400 with the error's message, and a successful
    // one gives 200 with its Value.
    if (response?.GetType() is { IsGenericType: true } type && type.GetGenericTypeDefinition() == typeof(Result<>))
    {
        return (bool)type.GetProperty(nameof(Result<object>.IsFailure))!.GetValue(response)!
            ? Results.BadRequest(new { ((Error)type.GetProperty(nameof(Result<object>.Error))!.GetValue(response)!).Message })
            : Results.Ok(type.GetProperty(nameof(Result<object>.Value))!.GetValue(response));
    }

    // Anything else, null included, is returned as 200 unchanged.
    return Results.Ok(response);
}

// The import's orders come as rows { symbol, price, qty (+ buy, - sell), datetime }.
static object ToImportCommand(JsonObject body, JsonSerializerOptions jsonOptions)
{
    // The rows key is found in any letter case, matching how the Web defaults read the rest of the
    // body.
    var rowsKey = body.Select(property => property.Key)
        .FirstOrDefault(key => key.Equals(nameof(ImportTransactionsCommand.InternalOrders), StringComparison.OrdinalIgnoreCase));
    // A missing key or a JSON null gives no rows, so the import then has no orders.
    var rows = rowsKey is null ? [] : body[rowsKey].Deserialize<List<SimulatedInternalOrder>>(jsonOptions) ?? [];
    // The rows have another shape than the command's InternalOrders, so they are taken out before
    // the rest of the body is deserialized.
    if (rowsKey is not null)
        body.Remove(rowsKey);

    var command = body.Deserialize<ImportTransactionsCommand>(jsonOptions)!;
    var strategyId = StrategyId.From(command.StrategyId);
    var orders = new List<InternalOrderEntity>();
    foreach (var row in rows)
    {
        // The first invalid symbol ends the import with 400, and none of the rows are used.
        var symbolResult = Symbol.From(row.Symbol);
        if (symbolResult.HasError)
            return Results.BadRequest(new { symbolResult.Errors[0].Message });
        // The side comes from the sign of Qty, which is passed on as it is: 3 buys, -2 sells, and
        // 0 counts as a sell.
        orders.Add(InternalOrderEntity.CreateSimulatedOrder(strategyId, symbolResult.Value, row.Price, row.Qty, row.Qty > 0 ? OrderBs.Buy : OrderBs.Sell, row.Datetime));
    }

    // The deserialized command is copied with InternalOrders replaced by the orders built from the
    // rows.
    return command with { InternalOrders = orders };
}

/// <summary>
/// Writes a single-value object as its value and an enumeration as its name.
/// </summary>
sealed class DomainValueJsonConverter : JsonConverterFactory
{
    /// <summary>
    /// The converter applies to any type that has SingleValueObject&lt;&gt; or Enumeration&lt;,&gt;
    /// as a generic ancestor.
    /// </summary>
    public override bool CanConvert(Type typeToConvert) => ValueMember(typeToConvert) is not null;

    /// <summary>
    /// Builds a Writer&lt;T&gt; for the exact type and gives it the property to write.
    /// </summary>
    public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options) =>
        (JsonConverter)Activator.CreateInstance(typeof(Writer<>).MakeGenericType(typeToConvert), ValueMember(typeToConvert))!;

    private static PropertyInfo? ValueMember(Type type)
    {
        // The walk starts at the base type and goes up to object, and the first matching generic
        // ancestor decides which property is used.
        for (var baseType = type.BaseType; baseType is not null; baseType = baseType.BaseType)
        {
            var definition = baseType.IsGenericType ? baseType.GetGenericTypeDefinition() : null;
            if (definition == typeof(SingleValueObject<>))
                return type.GetProperty(nameof(SingleValueObject<int>.Value));
            if (definition == typeof(Enumeration<,>))
                return type.GetProperty(nameof(Enumeration<RoleType>.Name));
        }
        return null;
    }

    private sealed class Writer<T>(PropertyInfo valueMember) : JsonConverter<T>
    {
        /// <summary>
        /// These types are only written; any attempt to read one throws.
        /// </summary>
        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            throw new NotSupportedException($"{typeof(T).Name} is not read from JSON.");

        /// <summary>
        /// The chosen property's value is written with the same options, so a string Value is
        /// written as a JSON string.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options) =>
            JsonSerializer.Serialize(writer, valueMember.GetValue(value), options);
    }
}

/// <summary>
/// Reads request times as UTC: a time without an offset is taken as UTC, one with an offset is converted.
/// </summary>
sealed class UtcDateTimeConverter : JsonConverter<DateTime>
{
    /// <summary>
    /// A time with an offset comes back as Local, converted to this machine's zone, and
    /// ToUniversalTime shifts it, e.g. 09:00+08:00 becomes 01:00 UTC. A time with no offset, or one
    /// marked Z, gets Kind Utc without any shift.
    /// </summary>
    public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
        reader.GetDateTime() is var value && value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : DateTime.SpecifyKind(value, DateTimeKind.Utc);

    /// <summary>
    /// The value is written as it is, so a Utc time ends with Z.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options) => writer.WriteStringValue(value);
}

public partial class Program;
