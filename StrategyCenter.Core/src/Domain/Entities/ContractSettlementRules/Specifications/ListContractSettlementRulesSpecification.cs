namespace StrategyCenter.Core.Domain.Entities.ContractSettlementRules.Specifications;

/// <summary>
/// Lists settlement rules scheduled inside [datetimeGte, datetimeLte]; null filters are not applied.
/// </summary>
public sealed class ListContractSettlementRulesSpecification : Specification<ContractSettlementRuleEntity>
{
    public ListContractSettlementRulesSpecification(SymbolRoot? symbolRoot, ContractMonth? contractMonth, DateTime datetimeGte, DateTime datetimeLte, string? sortOrder, bool? triggered)
    {
        Query.Where(r => r.ScheduleDatetime >= datetimeGte && r.ScheduleDatetime <= datetimeLte);

        if (symbolRoot != null)
            Query.Where(r => r.SymbolRoot == symbolRoot);

        if (contractMonth != null)
            Query.Where(r => r.ContractMonth == contractMonth);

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
