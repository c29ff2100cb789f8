/*
 * Carries the account, strategy id, two optional date bounds and a read-permission flag for
 * listing a strategy's monthly portfolios.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain.Entities.Portfolios;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Portfolios.ListMonthly;

public sealed record ListStrategyMonthlyPortfoliosQuery(
    string Account,
    int StrategyId,
    DateTime? DatetimeGte,
    DateTime? DatetimeLte,
    bool HasReadPermission) : IQuery<Result<List<MonthlyPortfolio>>>;
