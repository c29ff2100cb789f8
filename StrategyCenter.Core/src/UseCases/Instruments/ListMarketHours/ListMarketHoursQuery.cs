/*
 * Parameterless query whose result is the market hours entities as a result-wrapped list.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Instruments.ListMarketHours;

public record ListMarketHoursQuery : IQuery<Result<List<MarketHoursEntity>>>;
