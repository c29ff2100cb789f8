/*
 * Builds the transaction list for exporting one strategy. The account is validated, the strategy
 * is fetched through a permission-aware lookup, an optional single-symbol filter and date bounds
 * are assembled, and the transaction service is queried with archived rows included. On request
 * the result is then reordered newest first. Each validation or lookup failure returns an error
 * Result at once.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Transactions.Export;

public sealed record ExportTransactionsQuery(
        string Account,
        int StrategyId,
        string Symbol,
        DateTime? DatetimeGte,
        DateTime? DatetimeLte,
        bool? IncludedSimulated,
        string SortOrder,
        bool HasReadPermission)
    : IQuery<Result<List<TransactionEntity>>>;

internal sealed class ExportTransactionsQueryHandler(
    ITransactionService _transactionService,
    IStrategyService _strategyService)
    : IQueryHandler<ExportTransactionsQuery, Result<List<TransactionEntity>>>
{
    [AllowAnonymous]
    public async Task<Result<List<TransactionEntity>>> Handle(
        ExportTransactionsQuery query,
        CancellationToken cancellationToken)
    {
        // The strategy id is wrapped without the error check that the account and symbol go
        // through below.
        var strategyId = StrategyId.From(query.StrategyId);

        var accountErrorOr = UserAccount.From(query.Account);
        if (accountErrorOr.HasError)
            return accountErrorOr.Errors.First().ToResult<List<TransactionEntity>>();

        var foundStrategy = await _strategyService
            .VerifyPermissionAndGetAsync(strategyId, accountErrorOr.Value, query.HasReadPermission, cancellationToken);

        // A null result from the permission-aware lookup is reported as strategy not found.
        if (foundStrategy.IsNull)
            return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<List<TransactionEntity>>();

        var isIncludedSimulated = query.IncludedSimulated ?? false;
        // The sequence stays empty when Symbol is null, empty or whitespace. Otherwise it holds
        // exactly the one parsed symbol.
        IEnumerable<Symbol> symbols = [];
        if (!string.IsNullOrWhiteSpace(query.Symbol))
        {
            var symbolErrorOr = Symbol.From(query.Symbol);
            if (symbolErrorOr.HasError)
                return symbolErrorOr.Errors.First().ToResult<List<TransactionEntity>>();
            symbols = [symbolErrorOr.Value];
        }

        var transactions = await _transactionService
            .ListAsync(
                strategyId,
                symbols,
                DateTimeWrapper.HandleDatetimeGte(query.DatetimeGte ?? DateTimeWrapper.MinValue),
                DateTimeWrapper.HandleDatetimeLte(query.DatetimeLte),
                includeArchived: true,
                isIncludedSimulated,
                cancellationToken);

        // Only the exact lowercase string "desc" reorders, by Datetime and then by Id, both
        // descending. Any other value, such as "DESC" or "asc", keeps the order the service
        // returned.
        if (!string.IsNullOrWhiteSpace(query.SortOrder) && query.SortOrder == "desc")
        {
            transactions = transactions
                .OrderByDescending(t => t.Datetime)
                .ThenByDescending(t => t.Id)
                .ToList();
        }

        return transactions.ToResult();
    }
}
