namespace StrategyCenter.Core.Domain.Entities.ContractRollRules.Specifications;

/// <summary>
/// Loads one roll rule by its key, tracked so the caller can change or remove it.
/// </summary>
public sealed class GetContractRollRuleSpecification : Specification<ContractRollRuleEntity>
{
    public GetContractRollRuleSpecification(SymbolRoot SymbolRoot, ContractMonth PreviousContractMonth)
    {
        Query.Where(r => r.SymbolRoot == SymbolRoot && r.PreviousContractMonth == PreviousContractMonth);
    }
}
