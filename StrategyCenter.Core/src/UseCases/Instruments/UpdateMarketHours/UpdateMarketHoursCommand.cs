/*
 * Command carrying a market hours name plus a new timezone and trading session list to apply.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases.Instruments.UpdateMarketHours;

public sealed record UpdateMarketHoursCommand(
    string Name,
    string Timezone,
    List<TradingSession> TradingSessions) : ICommand<Result<MarketHoursEntity>>;
