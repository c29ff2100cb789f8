/*
 * Lists six currencies with values 1 to 6 and gives each one an exchange rate taken from
 * configuration.
 */
using SeldeVia.SharedKernel;
using StrategyCenter.Core.Domain.Common;

namespace StrategyCenter.Core.Domain;

public sealed class Currency : Enumeration<Currency>
{
    private Currency(string name, int value) : base(name, value)
    {
    }

    /// <summary>
    /// Looked up in ConfigurationHelper.ExchangeRates on every read, with the currency itself as
    /// key; a currency missing from that map gets a rate of 1.
    /// </summary>
    public decimal ExchangeRate => ConfigurationHelper.ExchangeRates.GetValueOrDefault(this, 1);

    public static readonly Currency TWD = new(nameof(TWD), 1);
    public static readonly Currency USD = new(nameof(USD), 2);
    public static readonly Currency HKD = new(nameof(HKD), 3);
    public static readonly Currency JPY = new(nameof(JPY), 4);
    public static readonly Currency CNY = new(nameof(CNY), 5);
    public static readonly Currency EUR = new(nameof(EUR), 6);
}
