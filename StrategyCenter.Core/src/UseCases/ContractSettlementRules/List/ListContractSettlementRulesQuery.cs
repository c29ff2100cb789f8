/*
 * Builds a filtered, sorted and paged listing of settlement rules. Optional query strings are
 * turned into domain filters, and date bounds pass through DateTimeWrapper. A listing
 * specification and a pagination query then go to the repository, whose paged result is wrapped in
 * a Result.
 */
using SeldeVia.SharedKernel.Monads;

namespace StrategyCenter.Core.UseCases.ContractSettlementRules.List;

using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.UseCases.Common;

public sealed record ListContractSettlementRulesQuery(
    string? SymbolRoot,
    string? ContractMonth,
    DateTime? DatetimeGte,
    DateTime? DatetimeLte,
    int? Page,
    int? PageSize,
    string? SortOrder,
    bool? Triggered
) : IQuery<Result<Domain.Shared.PaginationResult<Domain.ContractSettlementRuleEntity>>>;

internal sealed class ListContractSettlementRulesQueryHandler(
        Core.Abstractions.IUnitOfWork _unitOfWork
) : IQueryHandler<ListContractSettlementRulesQuery, Result<Domain.Shared.PaginationResult<Domain.ContractSettlementRuleEntity>>>
{
    [Authorization.AllowAnonymous]
    public async Task<Result<Domain.Shared.PaginationResult<Domain.ContractSettlementRuleEntity>>> Handle(ListContractSettlementRulesQuery query, CancellationToken cancellationToken)
    {
        // Blank or missing filters become null. A non-blank value that fails to parse raises no
        // error here, and whatever ValueOrDefault gives is passed to the specification.
        Domain.SymbolRoot? symbolRoot = string.IsNullOrWhiteSpace(query.SymbolRoot) ? null : Domain.SymbolRoot.From(query.SymbolRoot).ValueOrDefault;
        Domain.ContractMonth? contractMonth = string.IsNullOrWhiteSpace(query.ContractMonth) ? null : Domain.ContractMonth.From(query.ContractMonth).ValueOrDefault;
        var datetimeGte = DateTimeWrapper.HandleDatetimeGte(query.DatetimeGte);
        var datetimeLte = DateTimeWrapper.HandleDatetimeLte(query.DatetimeLte);

        var specification = new Domain.Entities.ContractSettlementRules.Specifications.ListContractSettlementRulesSpecification(
            symbolRoot,
            contractMonth,
            datetimeGte,
            datetimeLte,
            query.SortOrder,
            query.Triggered
        );
        // Page and PageSize are passed as given, including null, so any handling of missing values
        // happens in PaginationQuery.
        var paginationQuery = new Domain.Shared.PaginationQuery(query.Page, query.PageSize);

        // This handler has no error branch of its own, so whatever page the repository returns,
        // including an empty one, is wrapped as the result.
        return await _unitOfWork.ContractSettlementRuleRepository.GetPaginationResultAsync(specification, paginationQuery, cancellationToken).ToResult();
    }
}
