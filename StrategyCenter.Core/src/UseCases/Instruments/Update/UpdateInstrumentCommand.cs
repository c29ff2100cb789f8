/*
 * Bundles the values for updating an instrument into one command whose handler answers with a
 * Result wrapping an InstrumentEntity.
 */
using System.Collections.Generic;
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases.Instruments.Update;

/// <summary>
/// Record equality compares the two List members by reference, so commands with equal contents in
/// separate lists are not equal.
/// </summary>
public sealed record UpdateInstrumentCommand(
    string SymbolRoot,
    string MarketHoursName,
    string DisplayName,
    string Exchange,
    string CurrentContractMonth,
    int? NumOfDisplayContracts,
    List<string> AvailableContracts,
    List<string> TradingSymbolRoots,
    decimal? Commission,
    decimal? SlippagePoint,
    decimal? PriceTick,
    decimal? BigPointValue,
    string Currency,
    decimal? InitialCapital,
    decimal? Margin,
    bool? EnableDisplay,
    bool? EnableTrading) : ICommand<Result<InstrumentEntity>>;
