using SeldeVia.SharedKernel.Monads;

using StrategyCenter.Core.Domain;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Portfolios.List;

/* Since record is immutable, we use 'record' definition here to avoid any occurance of mutation
 */

/// <summary>
/// StrategiesPortfoliosQuery is query object used to fetch multiple strategies with different strategies ids
/// 
/// and return stategies groupedbyDate for FE to use.
/// 
/// </summary>
public sealed record ListStrategiesPortfoliosQuery(
    string Account,
    string StrategyIds,
    DateTime? DatetimeGte,
    DateTime? DatetimeLte,
    IEnumerable<int> ReadableStrategyIds,
    bool IsAdmin
) : IQuery<Result<List<PortfolioEntity>>>;
