/*
 * Pairs a paginated list of trades with a TradeStatistics value.
 */
namespace StrategyCenter.Core.Domain.Shared;

public sealed record StatementDto(PaginationResult<Trade> Trades, TradeStatistics Statistics);
