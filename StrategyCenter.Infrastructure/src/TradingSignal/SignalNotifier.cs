/*
 * Posts executed-order transactions as one camelCase JSON array to the webhook URLs taken from
 * configuration. SendSignal builds the headers and the payload once. In "Any" mode it posts to the
 * URLs in order until one succeeds; in every other mode it posts to each URL. SendWithRetryAsync
 * makes up to MaxAttemptCount attempts per URL with a fixed pause between them. HTTP failures are
 * logged rather than thrown to the caller.
 */
using Microsoft.Extensions.Logging;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.InternalOrders.Events;
using StrategyCenter.Core.Domain.Enumerations;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;

namespace StrategyCenter.Infrastructure.TradingSignal;

public sealed class SignalNotifier : ISignalNotifier
{
    private readonly ILogger<SignalNotifier> _logger;
    private readonly IHttpClientFactory _httpClientFactory;
    /// <summary>
    /// camelCase naming turns the payload's property names, including Previsous, into names like
    /// "id" and "previsous".
    /// </summary>
    private readonly JsonSerializerOptions options;
    private static readonly int MaxAttemptCount = 2;
    private static readonly int RetryIntervalMilliseconds = 500;

    public SignalNotifier(
        ILogger<SignalNotifier> logger,
        IHttpClientFactory httpClientFactory)
    {
        _logger = logger;
        _httpClientFactory = httpClientFactory;
        options = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        };
    }

    public async Task SendSignal(IEnumerable<InternalOrderExecutedEvent> orderExecutedEvents)
    {
        // A null or empty input returns before any HttpClient is created.
        if (orderExecutedEvents is null || !orderExecutedEvents.Any()) return;

        var httpClient = _httpClientFactory.CreateClient();
        // The 5-second timeout applies to each individual post, retries included.
        httpClient.Timeout = TimeSpan.FromSeconds(5);

        // The configured headers go into the client's default headers, so every post to every URL
        // carries them.
        foreach (var header in ConfigurationHelper.WebhookOptions.Headers)
        {
            httpClient.DefaultRequestHeaders.Add(header.Key, header.Value);
        }

        string[] urls = ConfigurationHelper.WebhookOptions.Urls;

        // No URLs means nothing is sent, even though headers were already set.
        if (urls.Length == 0) return;

        // Select is lazy. The projection runs once during serialization and again for
        // transactionIds, and each run enumerates orderExecutedEvents anew.
        var jsonPayload = orderExecutedEvents
             .Select(e => new
             {
                 Id = e.TransactionEntity.Id.Value,
                 StrategyId = e.TransactionEntity.StrategyId.Value,
                 InternalOrderId = e.TransactionEntity.InternalOrderId.Value,
                 Symbol = e.TransactionEntity.Symbol.Value,
                 Price = e.TransactionEntity.Price,
                 Datetime = e.TransactionEntity.Datetime,
                 Qty = e.TransactionEntity.Qty,
                 PositionType = e.TransactionEntity.PositionType.Name,
                 Bs = e.TransactionEntity.Bs.Name,
                 Previsous = e.PreviousPosition.Value,
                 Current = e.CurrentPosition.Value,
             });

        // The same content instance is posted to every URL and on every retry, and it is disposed
        // when SendSignal returns.
        using var jsonContent = new StringContent(
        JsonSerializer.Serialize(jsonPayload, options),
        Encoding.UTF8,
        "application/json");

        // The comma-joined transaction ids are used only in log messages; for example, ids a and b
        // become "a,b".
        var transactionIds = string.Join(',', jsonPayload.Select(t => t.Id));

        // Only the exact name of WebhookMode.Any selects the first-success branch; any other
        // string takes the post-to-all branch.
        if (ConfigurationHelper.WebhookOptions.Mode == WebhookMode.Any.Name)
        {
            foreach (var url in urls)
            {
                // A URL that fails all its attempts passes control to the next URL. The first
                // success stops the loop, so later URLs receive nothing.
                if (await SendWithRetryAsync(url, httpClient, jsonContent, transactionIds))
                    break;
            }
        }
        else // WebhookMode == All
        {
            foreach (var url in urls)
            {
                // The result is ignored. Each URL gets its own full retry cycle, whatever happened
                // on earlier URLs.
                await SendWithRetryAsync(url, httpClient, jsonContent, transactionIds);
            }
        }
    }

    private async Task<bool> SendWithRetryAsync(string url, HttpClient httpClient, StringContent content, string transactionIds)
    {
        // MaxAttemptCount counts total attempts, not retries after the first: with 2, a URL is
        // posted at most twice.
        int attempt = 1;
        while (attempt <= MaxAttemptCount)
        {
            try
            {
                // A timeout, a transport error, or a non-success status raised by
                // EnsureSuccessStatusCode all land in the catch block.
                var response = await httpClient.PostAsync(url, content);
                response.EnsureSuccessStatusCode();
                _logger.LogInformation("已送出策略訊號，接收API網址 {Url} 訊號id:{TransactionId}", url, transactionIds);
                return true;
            }
            catch
            {
                _logger.LogError("發送策略訊號失敗，接收API網址 {Url} 已嘗試 {Attempt}次. 訊號id:{TransactionId}", url, attempt, transactionIds);
                // The pause comes only between attempts, not after the last one. With 2 attempts
                // and the 5-second timeout, a URL that never answers costs at most 5 + 0.5 + 5 =
                // 10.5 seconds.
                if (attempt < MaxAttemptCount)
                {
                    await Task.Delay(RetryIntervalMilliseconds);
                }
            }
            attempt++;
        }

        // Once every attempt has failed, the body is read back from the content so the full
        // payload appears in the error log.
        _logger.LogError("Exceeded maximum retry attempts. Content: {Content}", await content.ReadAsStringAsync());
        return false;
    }
}
