using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Specifications;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Strategies.List;

/// <summary>
/// Lists strategies with their tags, latest position change log and transaction summary. An
/// administrator sees every owner's strategies; anyone else their own and the ones they may read.
/// The name, tag, symbol root and id filters narrow either set.
/// </summary>
internal sealed class ListStrategiesQueryHandler(IUnitOfWork _unitOfWork, IUserService _userService, ITransactionService _transactionService)
    : IQueryHandler<ListStrategiesQuery, Result<IEnumerable<StrategyEntity>>>
{
    [AllowAnonymous]
    public async Task<Result<IEnumerable<StrategyEntity>>> Handle(ListStrategiesQuery query, CancellationToken cancellationToken)
    {
        Specification<StrategyEntity> specification;
        if (query.IsAdmin)
        {
            specification = new AdminListStrategiesWithPositionSpecification(UserAccount.Null, query.StrategyName, query.Tag, query.SymbolRoot, query.StrategyIds);
        }
        else
        {
            var account = UserAccount.From(query.Account);
            if (account.HasError)
                return account.Errors.First().ToResult<IEnumerable<StrategyEntity>>();

            var accessibleStrategyIds = await _userService.GetAccessibleStrategyIdsAsync(account.Value);
            specification = new ListStrategiesWithPositionSpecification(account.Value, query.StrategyName, query.Tag, query.SymbolRoot, query.StrategyIds, accessibleStrategyIds);
        }

        var strategies = await _unitOfWork.StrategyRepository.ListAsync(specification, cancellationToken);
        var summaries = await _transactionService.GetTransactionsSummaryForStrategiesAsync(strategies.Select(s => s.Id).ToList(), cancellationToken);
        foreach (var strategy in strategies)
            strategy.SetTransactions(summaries.GetValueOrDefault(strategy.Id) ?? []);

        return strategies.ToResult<IEnumerable<StrategyEntity>>();
    }
}
