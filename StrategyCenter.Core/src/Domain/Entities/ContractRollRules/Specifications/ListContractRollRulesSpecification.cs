namespace StrategyCenter.Core.Domain.Entities.ContractRollRules.Specifications;

/// <summary>
/// Lists roll rules scheduled inside [start, end]; null filters are not applied.
/// </summary>
public sealed class ListContractRollRulesSpecification : Specification<ContractRollRuleEntity>
{
    public ListContractRollRulesSpecification(SymbolRoot? SymbolRoot, ContractMonth? PreviousContractMonth, DateTime start, DateTime end, string? sortOrder, bool? triggered)
    {
        Query.Where(r => r.ScheduleDatetime >= start && r.ScheduleDatetime <= end);

        if (SymbolRoot != null)
            Query.Where(r => r.SymbolRoot == SymbolRoot);

        if (PreviousContractMonth != null)
            Query.Where(r => r.PreviousContractMonth == PreviousContractMonth);

        if (triggered.HasValue)
            Query.Where(r => r.Triggered == triggered.Value);

        // Only the exact lowercase "desc" sorts the latest schedule first.
        if (sortOrder == "desc")
            Query.OrderByDescending(r => r.ScheduleDatetime);
        else
            Query.OrderBy(r => r.ScheduleDatetime);

        Query.AsNoTracking();
    }
}
