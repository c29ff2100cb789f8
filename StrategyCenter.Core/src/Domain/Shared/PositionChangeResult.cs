/*
 * Pairs a position change log entry with an optional error.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Domain.Shared;

public sealed record PositionChangeResult(PositionChangeLogEntity PositionChangeLog, Error? Error);
