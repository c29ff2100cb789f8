/*
 * Carries the filters for listing strategies: the caller's admin flag and account, plus optional
 * name, tag, symbol root and strategy id filters.
 */
using SeldeVia.SharedKernel.Monads;

using StrategyCenter.Core.Domain;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Strategies.List;

public sealed record ListStrategiesQuery(bool IsAdmin, string Account, string? StrategyName, string? Tag, string? SymbolRoot, string? StrategyIds) : IQuery<Result<IEnumerable<StrategyEntity>>>;
