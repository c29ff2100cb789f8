/*
 * Immutable command carrying an account, a strategy id, nullable strategy settings and a
 * write-permission flag; it is sent as an ICommand whose outcome is a Result wrapping a
 * StrategyEntity.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.EntityFrameworkCore;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases.Strategies.Update;

/// <summary>
/// Positional record: each parameter becomes an init-only property, and equality compares the two
/// lists by reference.
/// </summary>
public sealed record UpdateStrategyCommand(
    string Account,
    int StrategyId,
    string? Name,
    string? DisplayName,
    string? SymbolRoot,
    string? Description,
    int? BarInterval,
    string? BarType,
    int? MaxPosition,
    int? MaxOrderMultiplier,
    decimal? InitialCapital,
    bool? EnableTrading,
    bool? EnableSubscription,
    bool? EnableUpload,
    bool? EnableContractRoll,
    string? Currency,
    List<string>? TradingSymbolRoots,
    List<string>? Tags,
    bool HasWritePermission)
    : ICommand<Result<StrategyEntity>>;
