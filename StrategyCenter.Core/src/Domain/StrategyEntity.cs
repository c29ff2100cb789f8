/*
 * Holds one trading strategy's settings and its links to its user, instrument, orders,
 * transactions, positions, performance, portfolios and tags, and lets callers change settings one
 * field at a time. Create builds a new strategy with id StrategyId.Null, clamps its numbers, fills
 * default flags and registers a StrategyCreatedEvent. The public constructor takes every value
 * exactly as given. Each setter changes one property and returns the same instance so calls can be
 * chained. None of the setters touches UpdatedDatetime, so a caller that wants a change stamped
 * must also call SetUpdatedDatetime.
 */
using System.Text.Json.Serialization;
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.Strategys.Events;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain;

public sealed class StrategyEntity : Entity<StrategyId>
{
    /// <summary>
    /// Copies every argument into its property unchanged: unlike Create, it applies no clamping,
    /// fills no default flags and registers no domain event.
    /// </summary>
    public StrategyEntity(StrategyId id, string name, string displayName,
        UserAccount userAccount, SymbolRoot symbolRoot, IReadOnlyList<string> tradingSymbolRoots,
        string description, int barInterval, BarType barType,
        decimal initialCapital, Currency currency, int maxPosition, int maxOrderMultiplier,
        DateTime updatedDatetime,
        bool enableTrading,
        bool enableSubscription,
        bool enableUpload,
        bool enableContractRoll,
        bool recommended)
        : base(id)
    {
        Name = name;
        DisplayName = displayName;
        UserAccount = userAccount;
        SymbolRoot = symbolRoot;
        TradingSymbolRoots = tradingSymbolRoots;
        Description = description;
        BarInterval = barInterval;
        BarType = barType;
        InitialCapital = initialCapital;
        Currency = currency;
        MaxPosition = maxPosition;
        MaxOrderMultiplier = maxOrderMultiplier;
        UpdatedDatetime = updatedDatetime;
        EnableTrading = enableTrading;
        EnableSubscription = enableSubscription;
        EnableUpload = enableUpload;
        EnableContractRoll = enableContractRoll;
        Recommended = recommended;
    }

    // Properties
    public string Name { get; private set; }
    public string DisplayName { get; private set; }
    public UserAccount UserAccount { get; private set; }
    public SymbolRoot SymbolRoot { get; private set; }
    public IReadOnlyList<string> TradingSymbolRoots { get; private set; }
    public string Description { get; private set; }
    public int BarInterval { get; private set; }
    public BarType BarType { get; private set; }
    public decimal InitialCapital { get; private set; }
    public Currency Currency { get; private set; }
    public int MaxPosition { get; private set; }
    public int MaxOrderMultiplier { get; private set; }
    public DateTime UpdatedDatetime { get; private set; }
    public bool EnableTrading { get; private set; }
    public bool EnableSubscription { get; private set; }
    public bool EnableUpload { get; private set; }
    public bool EnableContractRoll { get; private set; }
    public bool Recommended { get; private set; }

    // Navigation Properties
    [JsonIgnore]
    public UserEntity User { get; init; } = null!;

    /// <summary>
    /// Instrument has no JsonIgnore, so it is written when the strategy is serialized; it starts as
    /// null! and the constructor never sets it, so it stays null until assigned from outside.
    /// </summary>
    public InstrumentEntity Instrument { get; init; } = null!;

    [JsonIgnore]
    public IReadOnlyList<InternalOrderEntity> InternalOrders { get; init; } = new List<InternalOrderEntity>();

    [JsonIgnore]
    public IReadOnlyList<OrderEntity> Orders { get; init; } = new List<OrderEntity>();

    /// <summary>
    /// Serialized with the strategy, unlike the JsonIgnore collections around it; it defaults to an
    /// empty list rather than null.
    /// </summary>
    public IReadOnlyList<PositionChangeLogEntity> PositionChangeLogs { get; init; } = new List<PositionChangeLogEntity>();

    /// <summary>
    /// Private set rather than init, so SetTransactions can replace the whole list after
    /// construction; the exposed type is read-only, so changes go through that setter.
    /// </summary>
    [JsonIgnore]
    public IReadOnlyList<TransactionEntity> Transactions { get; private set; } = new List<TransactionEntity>();

    [JsonIgnore]
    public IReadOnlyList<PerformanceOverviewEntity> PerformanceOverviews { get; init; } = new List<PerformanceOverviewEntity>();

    [JsonIgnore]
    public IReadOnlyList<PortfolioEntity> Portfolios { get; init; } = new List<PortfolioEntity>();

    /// <summary>
    /// Serialized with the strategy and replaced as a whole by SetTags; it starts as an empty list.
    /// </summary>
    public IReadOnlyList<StrategyTagEntity> StrategyTags { get; private set; } = new List<StrategyTagEntity>();

    [JsonIgnore]
    public StrategySignalEntity StrategySignal { get; private set; } = null!;

    // Factory methods
    public static StrategyEntity Create(string name, string displayName,
        UserAccount userAccount, SymbolRoot symbolRoot, IReadOnlyList<string> tradingSymbolRoots,
        string description, int barInterval, BarType barType,
        decimal initialCapital, Currency currency, int maxPosition, int maxOrderMultiplier,
        bool? enableTrading = null,
        bool? enableSubscription = null,
        bool? enableUpload = null,
        bool? enableContractRoll = null)
    {
        // Worked example: barInterval -3, initialCapital -100m, maxPosition 5 and
        // maxOrderMultiplier -1 become 0, 0m, 5 and 0. Omitted flags default to trading on,
        // subscription off, upload on and contract roll on, Recommended starts false, and
        // UpdatedDatetime is set to DateTimeWrapper.Now.
        var newStrategyEntity = new StrategyEntity(StrategyId.Null, name, displayName, userAccount,
            symbolRoot,
            tradingSymbolRoots,
            description, Math.Max(0, barInterval), barType, Math.Max(0m, initialCapital),
            currency, Math.Max(0, maxPosition), Math.Max(0, maxOrderMultiplier),
            DateTimeWrapper.Now, enableTrading ?? true, enableSubscription ?? false, enableUpload ?? true, enableContractRoll ?? true,
            false) ;
        // The event is registered only after the entity is fully built, so it carries the clamped
        // values; the id is still StrategyId.Null at this point.
        newStrategyEntity.RegisterDomainEvent(new StrategyCreatedEvent(newStrategyEntity));
        return newStrategyEntity;
    }

    // Methods
    public StrategyEntity SetName(string name)
    {
        Name = name;
        return this;
    }

    public StrategyEntity SetDisplayName(string displayName)
    {
        DisplayName = displayName;
        return this;
    }

    public StrategyEntity SetSymbolRoot(SymbolRoot symbolRoot)
    {
        SymbolRoot = symbolRoot;
        return this;
    }

    public StrategyEntity SetDescription(string description)
    {
        Description = description;
        return this;
    }

    public StrategyEntity SetBarInterval(int barInterval)
    {
        // Clamps to at least 1, so 0 or -5 become 1; Create clamps the same value only to 0, so a
        // new strategy can hold 0 but this setter never produces it.
        BarInterval = Math.Max(1, barInterval);
        return this;
    }

    public StrategyEntity SetBarType(BarType barType)
    {
        BarType = barType;
        return this;
    }

    public StrategyEntity SetInitialCapital(decimal initialCapital)
    {
        // Negative capital becomes 0, while 0 itself is kept.
        InitialCapital = Math.Max(0, initialCapital);
        return this;
    }

    public StrategyEntity SetCurrency(Currency currency)
    {
        Currency = currency;
        return this;
    }

    public StrategyEntity SetMaxPosition(int maxPosition)
    {
        // Negative values become 0; for example, -2 gives 0.
        MaxPosition = Math.Max(0, maxPosition);
        return this;
    }

    public StrategyEntity SetMaxOrderMultiplier(int maxOrderMultiplier)
    {
        // Same floor as MaxPosition: any negative multiplier is stored as 0.
        MaxOrderMultiplier = Math.Max(0, maxOrderMultiplier);
        return this;
    }

    public StrategyEntity SetEnableTrading(bool enableTrading)
    {
        EnableTrading = enableTrading;
        return this;
    }

    public StrategyEntity SetEnableSubscription(bool enableSubscription)
    {
        EnableSubscription = enableSubscription;
        return this;
    }

    public StrategyEntity SetEnableUpload(bool enableUpload)
    {
        EnableUpload = enableUpload;
        return this;
    }

    public StrategyEntity SetEnableContractRoll(bool enableContractRoll)
    {
        EnableContractRoll = enableContractRoll;
        return this;
    }

    public StrategyEntity SetTradingSymbolRoots(List<string> tradingSymbolRoots)
    {
        // Stores the caller's list itself, not a copy, so later changes the caller makes to that
        // list show through TradingSymbolRoots.
        TradingSymbolRoots = tradingSymbolRoots;
        return this;
    }

    public StrategyEntity SetRecommended(bool recommended)
    {
        Recommended = recommended;
        return this;
    }

    public StrategyEntity SetUpdatedDatetime()
    {
        // The only method that moves UpdatedDatetime after construction; no other setter calls it.
        UpdatedDatetime = DateTimeWrapper.Now;
        return this;
    }

    public StrategyEntity SetTransactions(List<TransactionEntity> transactions)
    {
        // Replaces the whole list with the caller's instance; nothing merges it with or checks it
        // against the previous transactions.
        Transactions = transactions;
        return this;
    }

    public StrategyEntity SetTags(List<StrategyTagEntity> tags)
    {
        // Replaces all tags at once with the caller's list; the tags' strategy ids are not
        // compared with this strategy's id.
        StrategyTags = tags;
        return this;
    }
}
