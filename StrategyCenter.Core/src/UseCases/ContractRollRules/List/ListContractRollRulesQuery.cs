/*
 * Holds the inputs for listing contract roll rules for one symbol root, with optional filters by
 * previous contract month, a datetime range and triggered state, plus optional page, page size and
 * sort order; only SymbolRoot is marked required.
 */
using System.ComponentModel.DataAnnotations;
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.ContractRollRules.List;

public sealed record ListContractRollRulesQuery(
    [Required] string SymbolRoot,
    string? PreviousContractMonth,
    DateTime? DatetimeGte,
    DateTime? DatetimeLte,
    int? Page,
    int? PageSize,
    string? SortOrder,
    bool? Triggered)
    : IQuery<Result<PaginationResult<ContractRollRuleEntity>>>;
