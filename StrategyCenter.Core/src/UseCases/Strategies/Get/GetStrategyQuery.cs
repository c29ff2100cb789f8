/*
 * Handles a request for one strategy. It validates the account string and asks the strategy
 * service for the strategy under the caller's read permission. It then attaches the strategy's
 * transaction summary and returns the strategy as a successful result, and errors come back as
 * failed results rather than exceptions.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.UseCases.Common;
using System.Security.Claims;

namespace StrategyCenter.Core.UseCases.Strategies.Get;

public sealed record GetStrategyQuery(
    string Account,
    int StrategyId,
    bool HasReadPermission) : IQuery<Result<StrategyEntity>>;

public sealed class GetStrategyQueryHandler : IQueryHandler<GetStrategyQuery, Result<StrategyEntity>>
{
    private readonly IStrategyService _strategyService;
    private readonly ITransactionService _transactionService;

    public GetStrategyQueryHandler(IStrategyService _strategyService, ITransactionService _transactionService)
    {
        this._strategyService = _strategyService;
        this._transactionService = _transactionService;
    }

    [AllowAnonymous]
    public async Task<Result<StrategyEntity>> Handle(GetStrategyQuery query, CancellationToken cancellationToken)
    {
        var accountResult = UserAccount.From(query.Account);

        var strategyId = StrategyId.From(query.StrategyId);
        // An invalid account returns only its first error. The strategy id is already built by
        // then but is not used on that path.
        if (accountResult.HasError)
        {
            return accountResult.Errors.First().ToResult<StrategyEntity>();
        }

        var strategyMaybe = await _strategyService.VerifyPermissionAndGetAsync(strategyId, accountResult.Value, query.HasReadPermission, cancellationToken);
        // A null outcome from the permission-checked lookup is reported as a not-found error for
        // this strategy id.
        if (strategyMaybe.IsNull)
        {
            return DomainErrors.Strategy.NotFoundStrategy(strategyId).ToResult<StrategyEntity>();
        }

        var transactionSummary = await _transactionService.GetTransactionsSummaryForStrategyAsync(strategyId, cancellationToken);
        // This updates the fetched entity in place, so the returned strategy carries its
        // transaction summary.
        strategyMaybe.Value.SetTransactions(transactionSummary);

        return strategyMaybe.Value.ToResult();
    }
}
