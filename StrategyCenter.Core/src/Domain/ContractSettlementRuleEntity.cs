/*
 * Models a scheduled expiry settlement for one contract month of a symbol root, identified by that
 * root and month pair. Create sets the schedule, and SetSettlementPrice fills a price that starts
 * as null. SetTriggered records whether the rule has fired. Each setter returns the same instance
 * so calls can be chained.
 */
using SeldeVia.SharedKernel;
using StrategyCenter.Core.Domain.Common;

namespace StrategyCenter.Core.Domain;
/// <summary>
/// 合約到期結算規則
/// </summary>
public sealed class ContractSettlementRuleEntity : Entity<ContractSettlementRuleId>
{
    /// <summary>
    /// Identity comes only from the root and the month, so SetScheduleDatetime can move the
    /// schedule without changing the rule's id.
    /// </summary>
    private ContractSettlementRuleEntity(
        SymbolRoot symbolRoot,
        ContractMonth contractMonth,
        DateTime scheduleDatetime) : base(ContractSettlementRuleId.From(symbolRoot, contractMonth))
    {
        SymbolRoot = symbolRoot;
        ContractMonth = contractMonth;
        ScheduleDatetime = scheduleDatetime;
    }
    public SymbolRoot SymbolRoot { get; private set; }
    public ContractMonth ContractMonth { get; private set; }
    public decimal? SettlementPrice { get; private set; }
    public DateTime ScheduleDatetime { get; private set; }
    public bool Triggered { get; private set; }
    public DateTime? TriggeredDatetime { get; private set; }

    public static ContractSettlementRuleEntity Create(
    SymbolRoot symbolRoot,
    ContractMonth contractMonth,
    DateTime scheduleDatetime)
    {
        return new ContractSettlementRuleEntity(
            symbolRoot: symbolRoot,
            contractMonth: contractMonth,
            scheduleDatetime: scheduleDatetime);
    }

    public ContractSettlementRuleEntity SetSettlementPrice(decimal settlementPrice)
    {
        SettlementPrice = settlementPrice;
        return this;
    }

    public ContractSettlementRuleEntity SetScheduleDatetime(DateTime scheduleDatetime)
    {
        ScheduleDatetime = scheduleDatetime;
        return this;
    }

    /// <summary>
    /// Setting true stamps DateTimeWrapper.Now and setting false clears it, which keeps
    /// TriggeredDatetime null whenever Triggered is false.
    /// </summary>
    public ContractSettlementRuleEntity SetTriggered(bool triggered)
    {
        Triggered = triggered;
        if (triggered)
        {
            TriggeredDatetime = DateTimeWrapper.Now;
        }
        else
        {
            TriggeredDatetime = null;
        }
        return this;
    }
}

public sealed class ContractSettlementRuleId : ValueObject
{
    private ContractSettlementRuleId(SymbolRoot symbolRoot, ContractMonth contractMonth)
    {
        SymbolRoot = symbolRoot;
        ContractMonth = contractMonth;
    }
    public SymbolRoot SymbolRoot { get; private init; }
    public ContractMonth ContractMonth { get; private set; }

    public static ContractSettlementRuleId From(SymbolRoot symbolRoot, ContractMonth contractMonth)
    {
        return new ContractSettlementRuleId(symbolRoot, contractMonth);
    }

    /// <summary>
    /// Two ids with the same symbol root and contract month compare equal, so each month of a root
    /// maps to one settlement rule identity.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return SymbolRoot;
        yield return ContractMonth;
    }
}
