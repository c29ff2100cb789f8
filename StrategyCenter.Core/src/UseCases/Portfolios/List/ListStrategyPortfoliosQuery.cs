/*
 * Query for one strategy's portfolio entities for an account, with optional date bounds and a
 * caller read-permission flag.
 */
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Portfolios.List;

public sealed record ListStrategyPortfoliosQuery(
    string Account,
    int StrategyId,
    DateTime? DatetimeGte,
    DateTime? DatetimeLte,
    bool HasReadPermission
) : IQuery<Result<List<PortfolioEntity>>>;
