using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases.Instruments.CreateMarketHours;

/// <summary>
/// Command to create a new market hours entry.
/// Contains the raw request values that will be validated against the domain rules.
/// </summary>
public sealed record CreateMarketHoursCommand(
    string Name,
    string Timezone,
    List<TradingSession> TradingSessions
) : ICommand<Result<MarketHoursEntity>>;
