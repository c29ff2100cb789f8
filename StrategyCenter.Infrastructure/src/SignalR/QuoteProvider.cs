/*
 * Supplies price quotes for symbols. Realtime quotes come from a SignalR hub method, with a
 * fallback to an HTTP "quote" endpoint when the hub call throws. Price history comes from an HTTP
 * "history" endpoint. The constructor builds and starts the hub connection and blocks until it is
 * running, so the connection is ready before any method is called. Each quote fetch returns an
 * empty or null result when ConfigurationHelper.UseRealtimePrice is off. GetMarketPriceAsync
 * builds on GetRealtimeQuote and turns a quote into a single buy-side or sell-side price.
 */
using Microsoft.Extensions.Configuration;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Shared;
using System.Net.Http;
using System.Text.Json;

namespace StrategyCenter.Infrastructure.SignalR;

public sealed class QuoteProvider : IQuoteProvider
{
    private readonly ISignalRConnection _signalRConnection;
    private readonly IHttpClientFactory _httpClientFactory;

    /// <summary>
    /// Case-insensitive binding lets JSON property names whose casing differs from Quote's
    /// properties still fill them.
    /// </summary>
    private readonly JsonSerializerOptions _options = new()
    {
        PropertyNameCaseInsensitive = true
    };

    public QuoteProvider(ISignalRConnection signalRConnection, IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
        _signalRConnection = signalRConnection;
        // Initialize waits on StartAsync with Wait(), so the first resolution of this singleton
        // blocks on the hub connection, and a failed start surfaces as an exception from the
        // constructor.
        Initialize();
    }

    public async Task<IEnumerable<Quote>> GetHistoryQuotes(Symbol symbol, DateTime datetimeGte = default, DateTime datetimeLte = default, string resolution = "1")
    {
        if (!ConfigurationHelper.UseRealtimePrice)
            return Array.Empty<Quote>();

        // When neither bound is given, the window is the last two minutes up to now; if only one
        // bound is set, the other stays default.
        if (datetimeGte == default && datetimeLte == default)
        {
            datetimeLte = DateTimeWrapper.Now;
            datetimeGte = DateTimeWrapper.Now.AddMinutes(-2);
        }

        // A bound left at default becomes DateTimeOffset.MinValue in Unix seconds, a large
        // negative number. Local or Unspecified DateTime kinds are converted using the local time
        // zone's offset.
        var gte = datetimeGte == default ? DateTimeOffset.MinValue.ToUnixTimeSeconds() : new DateTimeOffset(datetimeGte).ToUnixTimeSeconds();
        var lte = datetimeLte == default ? DateTimeOffset.MinValue.ToUnixTimeSeconds() : new DateTimeOffset(datetimeLte).ToUnixTimeSeconds();

        // The URL path is relative, so it depends on the base address configured for the named
        // "TvApi" client.
        var httpClient = _httpClientFactory.CreateClient("TvApi");
        var urlPath = $"history?symbol={symbol.Value}&resolution={resolution}&from={gte}&to={lte}&ws=true";
        var response = await httpClient.GetAsync(urlPath);
        // A non-success status gives an empty sequence instead of an exception. A JSON "null" body
        // also gives an empty sequence, but malformed JSON still throws from Deserialize.
        if (!response.IsSuccessStatusCode)
            return [];

        var result = await response.Content.ReadAsStringAsync();
        return JsonSerializer.Deserialize<List<Quote>>(result, _options) ?? [];
    }

    public async Task<decimal?> GetMarketPriceAsync(Symbol symbol, OrderBs bs)
    {
        // For a combination option, each leg is priced from its own quote: a buy leg at the ask
        // and a sell leg at the bid. CalculateCombinationPrice then combines them. A symbol that
        // fails to parse, or a leg with no quote, gives null.
        if (ProductType.FromSymbol(symbol) == ProductType.CombinationOptions)
        {
            var combinationOptionErrorOr = CombinationOption.From(symbol, bs);
            if (combinationOptionErrorOr.IsError)
                return null;

            var option1Quote = await GetRealtimeQuote(combinationOptionErrorOr.Value.Symbol1);
            var option2Quote = await GetRealtimeQuote(combinationOptionErrorOr.Value.Symbol2);
            if (option1Quote is null || option2Quote is null)
                return null;

            combinationOptionErrorOr.Value.Price1 = combinationOptionErrorOr.Value.Bs1 == OrderBs.Buy ?
                option1Quote.Ask : option1Quote.Bid;
            combinationOptionErrorOr.Value.Price2 = combinationOptionErrorOr.Value.Bs2 == OrderBs.Buy ?
                option2Quote.Ask : option2Quote.Bid;

            // 計算組合價格
            return combinationOptionErrorOr.Value.CalculateCombinationPrice();
        }
        else
        {
            var quote = await GetRealtimeQuote(symbol);

            if (quote is null)
                return null;

            // A buy takes the ask and a sell takes the bid. When that side is 0, the price falls
            // back to Close; for example, Ask 0 and Close 101.5 give 101.5 for a buy.
            var price = bs == OrderBs.Buy ? quote.Ask : quote.Bid;

            if (price == 0)
            {
                price = quote.Close;
            }

            return price;
        }
    }

    public async Task<Quote?> GetRealtimeQuote(Symbol symbol)
    {
        if (!ConfigurationHelper.UseRealtimePrice)
            return null;
        try
        {
            // The hub method receives an array of symbol values, and only the first returned quote
            // is used. While the connection is not Connected, InvokeAsync returns null without
            // throwing, so this path returns null and the HTTP fallback is skipped.
            var quotes = await _signalRConnection.InvokeAsync<IEnumerable<Quote>?>("GetRealtimePriceAsync", new[] { symbol.Value });

            if (quotes is not null)
            {
                return quotes.FirstOrDefault();
            }
        }
        catch
        {
            // Only an exception from the hub call triggers the HTTP fallback.
            return await GetRealtimeQuoteFromApi(symbol);
        }
        return null;
    }

    public async Task<IEnumerable<Quote>> GetRealtimeQuotes(IEnumerable<Symbol> symbols)
    {
        if (!ConfigurationHelper.UseRealtimePrice)
            return [];

        try
        {
            // A disconnected hub returns null here, which ends in an empty result rather than the
            // per-symbol fallback.
            var quotes = await _signalRConnection.InvokeAsync<IEnumerable<Quote>?>("GetRealtimePriceAsync", symbols.Select(s => s.Value));
            if (quotes is not null)
                return quotes;
        }
        catch
        {
            // The fallback queries symbols one at a time and drops any without a quote, so the
            // result can be shorter than the input.
            List<Quote> quotes = [];
            foreach (var symbol in symbols)
            {
                var quote = await GetRealtimeQuoteFromApi(symbol);
                if (quote is not null)
                    quotes.Add(quote);
            }
            return quotes;
        }
        return [];
    }

    private void Initialize()
    {
        // A missing setting leaves an empty base, which makes the hub URL the relative path
        // "/ws?commithash=StrategyCenter".
        var signalRApiUrl = ConfigurationHelper.Config.GetValue<string>("QuoteConfigs:SignalRApi") ?? string.Empty;

        if (ConfigurationHelper.UseRealtimePrice && _signalRConnection is not null)
            _signalRConnection.Build($"{signalRApiUrl}/ws?commithash=StrategyCenter").StartAsync().Wait();
    }

    private async Task<Quote?> GetRealtimeQuoteFromApi(Symbol symbol)
    {
        if (!ConfigurationHelper.UseRealtimePrice)
            return null;

        // Uses the "SignalR" named client and keeps only the first quote in the returned list.
        var httpClient = _httpClientFactory.CreateClient("SignalR");
        var urlPath = $"quote?symbol={symbol.Value}";
        var response = await httpClient.GetAsync(urlPath);
        if (!response.IsSuccessStatusCode)
            return null;

        var result = await response.Content.ReadAsStringAsync();
        return (JsonSerializer.Deserialize<List<Quote>>(result, _options) ?? []).FirstOrDefault();
    }
}
