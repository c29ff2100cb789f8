namespace StrategyCenter.Core.Domain.Entities.ContractSettlementRules.Specifications;

/// <summary>
/// Loads one settlement rule by its key, tracked so the caller can change or remove it.
/// </summary>
public sealed class GetContractSettlementRuleSpecification : Specification<ContractSettlementRuleEntity>
{
    public GetContractSettlementRuleSpecification(SymbolRoot symbolRoot, ContractMonth contractMonth)
    {
        Query.Where(r => r.SymbolRoot == symbolRoot && r.ContractMonth == contractMonth);
    }
}
