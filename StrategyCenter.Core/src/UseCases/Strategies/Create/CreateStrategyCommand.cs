/*
 * Carries the inputs for creating a strategy as an immutable command; its handler returns either
 * the created StrategyEntity or an error Result.
 */
using SeldeVia.SharedKernel.Monads;
using MediatR;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Core.UseCases.Strategies.Create;

/// <summary>
/// Callers may leave the nullable values unset.
/// </summary>
public sealed record CreateStrategyCommand(
    string Account,
    string Name,
    string DisplayName,
    string SymbolRoot,
    string Description,
    int BarInterval,
    string BarType,
    int MaxPosition,
    int MaxOrderMultiplier,
    decimal? InitialCapital,
    bool? EnableTrading,
    bool? EnableSubscription,
    bool? EnableUpload,
    bool? EnableContractRoll,
    string? Currency
) : ICommand<Result<StrategyEntity>>;
