/*
 * Records one executed fill for a strategy: symbol, price, quantity, side, position type,
 * commission and tax. Create stamps the current time and raises an InternalOrderExecutedEvent when
 * the fill belongs to a known internal order. CreateFromSimulatedOrder takes the time from the
 * caller, marks the record simulated and raises nothing. Both factories start with id
 * TransactionId.Null and ArchivedGroupId -1, which SetArchivedGroupId later overwrites.
 */
using System.Text.Json.Serialization;
using SeldeVia.SharedKernel;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.InternalOrders.Events;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Domain;

public sealed class TransactionEntity : Entity<TransactionId>
{
    private TransactionEntity(
        TransactionId id,
        StrategyId strategyId,
        InternalOrderId internalOrderId,
        Symbol symbol, decimal price, Commission commission, Tax tax, DateTime datetime, int qty,
        OrderBs bs,
        PositionType positionType,
        int archivedGroupId,
        bool simulated) : base(id)
    {
        StrategyId = strategyId;
        InternalOrderId = internalOrderId;
        Symbol = symbol;
        Price = price;
        Datetime = datetime;
        Qty = qty;
        Bs = bs;
        Commission = commission;
        Tax = tax;
        ArchivedGroupId = archivedGroupId;
        Simulated = simulated;
        PositionType = positionType;
    }

    public StrategyId StrategyId { get; private set; }
    public InternalOrderId InternalOrderId { get; private set; }
    public Symbol Symbol { get; private set; }
    public decimal Price { get; private set; }
    public DateTime Datetime { get; private set; }
    public int Qty { get; private set; }
    public OrderBs Bs { get; private set; }
    public PositionType PositionType { get; private set; }
    public Commission Commission { get; private set; }
    public Tax Tax { get; private set; }
    public int ArchivedGroupId { get; private set; }
    public bool Simulated { get; private set; }

    [JsonIgnore] public StrategyEntity Strategy { get; init; } = null!;

    public static TransactionEntity Create(StrategyId strategyId, InternalOrderId internalOrderId, Symbol symbol,
        decimal price, Commission commission, Tax tax, int qty, OrderBs bs, PositionType positionType, Position previousPosition, Position currentPosition, OrderType orderType)
    {
        // previousPosition, currentPosition and orderType are not stored on the transaction; they
        // are used only to build the event below.
        var transactionEntity = new TransactionEntity(TransactionId.Null, strategyId, internalOrderId, symbol, price, commission, tax, DateTimeWrapper.Now, qty, bs, positionType, -1, false);
        // Only a real internal order id raises the event; with InternalOrderId.Null or
        // InternalOrderId.Unknown the transaction is returned without one.
        if (internalOrderId != InternalOrderId.Null && internalOrderId != InternalOrderId.Unknown)
        {
            transactionEntity.RegisterDomainEvent(new InternalOrderExecutedEvent(transactionEntity, previousPosition, currentPosition, orderType));
        }

        return transactionEntity;
    }
    public static TransactionEntity CreateFromSimulatedOrder(StrategyId strategyId, Symbol symbol,
        decimal price, Commission commission, Tax tax, DateTime datetime, int qty, OrderBs bs, PositionType positionType)
    {
        // Uses InternalOrderId.Unknown, the same id that makes Create skip its event, and sets
        // Simulated to true from the start.
        return new TransactionEntity(
            TransactionId.Null,
            strategyId, InternalOrderId.Unknown,
            symbol, price, commission, tax, datetime, qty, bs, positionType, -1, true);
    }

    public TransactionEntity SetArchivedGroupId(int groupId)
    {
        // Overwrites the -1 that both factories set; any int is accepted.
        ArchivedGroupId = groupId;
        return this;
    }

    public TransactionEntity SetSimulated(bool simulated)
    {
        // Lets a transaction made by Create, which starts with Simulated false, be flagged as
        // simulated later, or the reverse.
        Simulated = simulated;
        return this;
    }
}
