/*
 * Fetches settlement prices for one date from the API whose base address is configured under
 * MarketDataApi, and deserializes the JSON body into SettlementPriceInfo records.
 */
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Shared;
using System.Text.Json;

namespace StrategyCenter.Infrastructure.MarketData;

public sealed class MarketDataProvider : IMarketDataProvider
{
    private readonly IHttpClientFactory _httpClientFactory;

    public MarketDataProvider(IHttpClientFactory httpClientFactory) {
        _httpClientFactory = httpClientFactory;
    }

    public async Task<List<SettlementPriceInfo>> GetSettlementPriceInfosAsync(DateTime datetime) {
        var httpClient = _httpClientFactory.CreateClient();
        // The yyyy-MM-dd format drops the time of day, so only the calendar date is sent.
        string requestUri = $"{ConfigurationHelper.Config["MarketDataApi"]}/api/market_info/settlement_price?date={datetime:yyyy-MM-dd}";
        HttpResponseMessage response = await httpClient.GetAsync(requestUri);
        // A non-success status yields an empty list rather than an exception, so callers cannot
        // tell a failed call from a day with no prices.
        if (response.IsSuccessStatusCode is false) {
            return new List<SettlementPriceInfo>();
        }

        string jsonString = await response.Content.ReadAsStringAsync();
        // A JSON null body also maps to an empty list; malformed JSON throws a JsonException.
        return JsonSerializer.Deserialize<List<SettlementPriceInfo>>(jsonString) ?? new List<SettlementPriceInfo>();
    }
}
