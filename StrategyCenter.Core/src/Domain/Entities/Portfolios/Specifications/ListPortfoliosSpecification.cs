namespace StrategyCenter.Core.Domain.Entities.Portfolios.Specifications;

/// <summary>
/// One strategy's daily portfolios inside [datetimeGte, datetimeLte], in date order.
/// </summary>
public sealed class ListPortfoliosSpecification : Specification<PortfolioEntity>
{
    public ListPortfoliosSpecification(StrategyId strategyId, DateTime datetimeGte, DateTime datetimeLte)
    {
        Query.Where(p => p.StrategyId == strategyId && p.Datetime >= datetimeGte && p.Datetime <= datetimeLte)
            .OrderBy(p => p.Datetime)
            .AsNoTracking();
    }
}
