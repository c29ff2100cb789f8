/*
 * Holds a signal for a strategy: symbol, price, position and three timestamps. Its id is the
 * StrategyId itself, so each strategy id maps to one signal, and Strategy links back to the owner
 * without being serialized.
 */
using System.Text.Json.Serialization;
using SeldeVia.SharedKernel;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain;

public sealed class StrategySignalEntity : Entity<StrategyId>
{
    public StrategySignalEntity(
        StrategyId id,
        Symbol symbol,
        decimal price,
        int position,
        DateTime serverDatetime,
        DateTime kbarDatetime,
        DateTime fileWriteDatetime) : base(id)
    {
        Symbol = symbol;
        Price = price;
        Position = position;
        ServerDatetime = serverDatetime;
        KbarDatetime = kbarDatetime;
        FileWriteDatetime = fileWriteDatetime;
    }

    public Symbol Symbol { get; private set; }
    public decimal Price { get; private set; }
    public int Position { get; private set; }
    public DateTime ServerDatetime { get; private set; }
    public DateTime KbarDatetime { get; private set; }
    public DateTime FileWriteDatetime { get; private set; }

    [JsonIgnore] public StrategyEntity Strategy { get; init; } = null!;

    public static StrategySignalEntity Create(StrategyId strategyId, Symbol symbol, decimal price,
        int position, DateTime kbarDatetime, DateTime fileWriteDatetime)
    {
        // ServerDatetime is stamped with DateTimeWrapper.Now at creation, while the bar time and
        // the file-write time come from the caller.
        return new StrategySignalEntity(
            strategyId,
            symbol,
            price,
            position,
            DateTimeWrapper.Now,
            kbarDatetime,
            fileWriteDatetime);
    }
}
