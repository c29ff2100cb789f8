/*
 * Models a scheduled roll of a symbol root from one contract month to the next, keyed by the root
 * and the month being rolled out of. Create fills in the schedule. The fluent setters return the
 * same instance, so calls can be chained, for example recording both prices and then marking the
 * rule triggered. Both prices start as null and stay null until their setters run.
 */
using SeldeVia.SharedKernel;
using StrategyCenter.Core.Domain.Common;


namespace StrategyCenter.Core.Domain;
/// <summary>
/// 合約換月規則
/// </summary>
public sealed class ContractRollRuleEntity : Entity<ContractRollRuleId>
{
    /// <summary>
    /// The key is built only from the symbol root and the previous month, so the next month and the
    /// schedule time can change without changing the rule's identity.
    /// </summary>
    private ContractRollRuleEntity(
        SymbolRoot symbolRoot,
        ContractMonth previousContractMonth,
        ContractMonth nextContractMonth,
        DateTime scheduleDatetime) : base(ContractRollRuleId.From(symbolRoot, previousContractMonth))
    {
        SymbolRoot = symbolRoot;
        PreviousContractMonth = previousContractMonth;
        NextContractMonth = nextContractMonth;
        ScheduleDatetime = scheduleDatetime;
    }
    public SymbolRoot SymbolRoot { get; private set; }
    public ContractMonth PreviousContractMonth { get; private set; }
    public ContractMonth NextContractMonth { get; private set; }
    public decimal? PreviousContractPrice { get; private set; }
    public decimal? NextContractPrice { get; private set; }
    public DateTime ScheduleDatetime { get; private set; }
    public bool Triggered { get; private set; }
    public DateTime? TriggeredDatetime { get; private set; }

    public static ContractRollRuleEntity Create(
        SymbolRoot symbolRoot,
        ContractMonth previousContractMonth,
        ContractMonth nextContractMonth,
        DateTime scheduleDatetime)
    {
        return new ContractRollRuleEntity(
            symbolRoot: symbolRoot,
            previousContractMonth: previousContractMonth,
            nextContractMonth: nextContractMonth,
            scheduleDatetime: scheduleDatetime);
    }

    public ContractRollRuleEntity SetNextContractMonth(ContractMonth contractMonth)
    {
        NextContractMonth = contractMonth;
        return this;
    }

    public ContractRollRuleEntity SetScheduleDatetime(DateTime scheduleDatetime)
    {
        ScheduleDatetime = scheduleDatetime;
        return this;
    }

    public ContractRollRuleEntity SetPreviousContractPrice(decimal previousContractPrice)
    {
        PreviousContractPrice = previousContractPrice;
        return this;
    }

    public ContractRollRuleEntity SetNextContractPrice(decimal nextContractPrice)
    {
        NextContractPrice = nextContractPrice;
        return this;
    }

    /// <summary>
    /// Passing true stamps the current time from DateTimeWrapper, and passing false clears the
    /// timestamp. As long as changes go through this method, TriggeredDatetime is non-null only
    /// while Triggered is true.
    /// </summary>
    public ContractRollRuleEntity SetTriggered(bool triggered)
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

public sealed class ContractRollRuleId : ValueObject
{
    private ContractRollRuleId(
        SymbolRoot symbolRoot,
        ContractMonth previousContractMonth)
    {
        SymbolRoot = symbolRoot;
        PreviousContractMonth = previousContractMonth;
    }
    public SymbolRoot SymbolRoot { get; private init; }
    public ContractMonth PreviousContractMonth { get; private set; }

    public static ContractRollRuleId From(SymbolRoot symbolRoot, ContractMonth previousContractMonth)
    {
        return new ContractRollRuleId(symbolRoot, previousContractMonth);
    }

    /// <summary>
    /// Equality between ids compares these two values in this order, so two rules for the same root
    /// and previous month share one id.
    /// </summary>
    protected override IEnumerable<object> GetAtomicValues()
    {
        yield return SymbolRoot;
        yield return PreviousContractMonth;
    }
}
