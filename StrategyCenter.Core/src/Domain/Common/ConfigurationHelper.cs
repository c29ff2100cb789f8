using Microsoft.Extensions.Configuration;

namespace StrategyCenter.Core.Domain.Common;

/// <summary>
/// The program's settings, filled once from configuration by Initialize before any service is
/// registered or resolved.
/// </summary>
public static class ConfigurationHelper
{
    private static string _organization = string.Empty;

    public static IConfiguration Config { get; private set; } = new ConfigurationBuilder().Build();

    public static bool UseRealtimePrice { get; private set; }

    public static PersistenceOptions PersistenceOptions { get; private set; } = new();

    public static WebhookOptions WebhookOptions { get; private set; } = new();

    /// <summary>Units of TWD per unit of each currency; a currency not listed counts as 1.</summary>
    public static IReadOnlyDictionary<Currency, decimal> ExchangeRates { get; private set; } = new Dictionary<Currency, decimal>();

    public static void Initialize(IConfiguration configuration)
    {
        Config = configuration;
        _organization = configuration.GetValue<string>("Organization") ?? string.Empty;
        UseRealtimePrice = configuration.GetValue<bool>(nameof(UseRealtimePrice));
        PersistenceOptions = configuration.GetSection(nameof(PersistenceOptions)).Get<PersistenceOptions>() ?? new();
        WebhookOptions = configuration.GetSection(nameof(WebhookOptions)).Get<WebhookOptions>() ?? new();
        ExchangeRates = configuration.GetSection(nameof(ExchangeRates)).GetChildren()
            .Select(rate => (Currency: Currency.FromName(rate.Key, true), Rate: rate.Get<decimal>()))
            .Where(rate => rate.Currency.HasValue)
            .ToDictionary(rate => rate.Currency.Value, rate => rate.Rate);
    }

    /// <summary>Whether the configured organization has this name, in any letter case.</summary>
    public static bool OrganizationEquals(string organizationName) =>
        string.Equals(_organization, organizationName, StringComparison.OrdinalIgnoreCase);
}

public sealed class PersistenceOptions
{
    /// <summary>"postgresql", or anything else for SQL Server.</summary>
    public string DatabaseProvider { get; set; } = string.Empty;
    public PostgreSqlOptions PostgreSqlOptions { get; set; } = new();
    public MsSqlOptions MsSqlOptions { get; set; } = new();
}

public sealed class PostgreSqlOptions
{
    /// <summary>AES-encrypted, as EncryptHelper decrypts it.</summary>
    public string ConnectionString { get; set; } = string.Empty;
}

public sealed class MsSqlOptions
{
    /// <summary>AES-encrypted, as EncryptHelper decrypts it.</summary>
    public string ConnectionString { get; set; } = string.Empty;
    public int MaxRetryCount { get; set; }
    public int? CommandTimeout { get; set; }
    public bool EnableDetailedErrors { get; set; }
    public bool EnableSensitiveDataLogging { get; set; }
}

public sealed class WebhookOptions
{
    public Dictionary<string, string> Headers { get; set; } = new();
    public string[] Urls { get; set; } = [];
    /// <summary>"Any" stops at the first receiver that answers; anything else posts to all.</summary>
    public string Mode { get; set; } = string.Empty;
}
