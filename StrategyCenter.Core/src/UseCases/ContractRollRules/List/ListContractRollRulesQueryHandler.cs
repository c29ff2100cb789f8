/*
 * Returns one page of contract roll rules filtered by optional symbol root, previous contract
 * month, date range and trigger state, in the requested sort order. Raw query strings are parsed
 * into value objects and the date bounds are passed through DateTimeWrapper. The resulting
 * specification and page settings go to the repository, which does the filtering and paging.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.ContractRollRules.Specifications;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.ContractRollRules.List;

/// <summary>
/// 处理合约滚动规则查询的处理程序。
/// 该处理程序负责根据查询参数构建分页查询，并返回符合条件的合约滚动规则列表。
/// </summary>
internal sealed class ListContractRollRulesQueryHandler(
    IUnitOfWork _unitOfWork)
    : IQueryHandler<ListContractRollRulesQuery, Result<PaginationResult<ContractRollRuleEntity>>> {

    [AllowAnonymous]
    public async Task<Result<PaginationResult<ContractRollRuleEntity>>> Handle(
        ListContractRollRulesQuery query,
        CancellationToken cancellationToken) {

        // Blank or whitespace input means no filter; a value that fails to parse produces no error
        // here and falls back to ValueOrDefault instead.
        var symbolRoot = string.IsNullOrWhiteSpace(query.SymbolRoot) ? null : SymbolRoot.From(query.SymbolRoot).ValueOrDefault;
        var previousContractMonth = string.IsNullOrWhiteSpace(query.PreviousContractMonth)
            ? null
            : ContractMonth.From(query.PreviousContractMonth).ValueOrDefault;

        var start = DateTimeWrapper.HandleDatetimeGte(query.DatetimeGte);
        var end = DateTimeWrapper.HandleDatetimeLte(query.DatetimeLte);

        var specification = new ListContractRollRulesSpecification(
            SymbolRoot: symbolRoot,
            PreviousContractMonth: previousContractMonth,
            start: start,
            end: end,
            sortOrder: query.SortOrder,
            triggered: query.Triggered);

        var pagination = new PaginationQuery(query.Page, query.PageSize);

        // The repository's pagination result is wrapped into a Result; this handler adds no error
        // of its own.
        return await _unitOfWork.ContractRollRuleRepository.GetPaginationResultAsync(
            specification,
            pagination,
            cancellationToken)
            .ToResult();
    }
}
