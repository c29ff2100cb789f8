// Stand-in for the maker's shared kernel library (not served by any registry): only the members the project calls.
using Microsoft.EntityFrameworkCore;

namespace SeldeVia.SharedKernel.Specifications.Evaluators;

/// <summary>
/// Applies one part of a specification to a query.
/// </summary>
public interface IEvaluator
{
    /// <summary>True when the evaluator changes which rows match, not only their order, paging or tracking.</summary>
    bool IsCriteriaEvaluator { get; }

    IQueryable<T> GetQuery<T>(IQueryable<T> query, ISpecification<T> specification) where T : class;
}

public interface ISpecificationEvaluator
{
    IQueryable<TResult> GetQuery<T, TResult>(IQueryable<T> inputQuery, ISpecification<T, TResult> specification) where T : class;

    IQueryable<T> GetQuery<T>(IQueryable<T> inputQuery, ISpecification<T> specification, bool evaluateCriteriaOnly = false) where T : class;
}

public sealed class WhereEvaluator : IEvaluator
{
    public static WhereEvaluator Instance { get; } = new();
    public bool IsCriteriaEvaluator => true;

    public IQueryable<T> GetQuery<T>(IQueryable<T> query, ISpecification<T> specification) where T : class =>
        specification.WhereExpressions.Aggregate(query, (current, criteria) => current.Where(criteria));
}

public sealed class IncludeEvaluator : IEvaluator
{
    public static IncludeEvaluator Default { get; } = new();
    public bool IsCriteriaEvaluator => false;

    public IQueryable<T> GetQuery<T>(IQueryable<T> query, ISpecification<T> specification) where T : class =>
        specification.IncludeChains.Aggregate(query, (current, include) => include(current));
}

public sealed class OrderEvaluator : IEvaluator
{
    public static OrderEvaluator Instance { get; } = new();
    public bool IsCriteriaEvaluator => false;

    public IQueryable<T> GetQuery<T>(IQueryable<T> query, ISpecification<T> specification) where T : class =>
        specification.OrderChain.Aggregate(query, (current, order) => order(current));
}

public sealed class PaginationEvaluator : IEvaluator
{
    public static PaginationEvaluator Instance { get; } = new();
    public bool IsCriteriaEvaluator => false;

    public IQueryable<T> GetQuery<T>(IQueryable<T> query, ISpecification<T> specification) where T : class
    {
        if (specification.Skip is { } skip) query = query.Skip(skip);
        if (specification.Take is { } take) query = query.Take(take);
        return query;
    }
}

public sealed class AsNoTrackingEvaluator : IEvaluator
{
    public static AsNoTrackingEvaluator Instance { get; } = new();
    public bool IsCriteriaEvaluator => false;

    public IQueryable<T> GetQuery<T>(IQueryable<T> query, ISpecification<T> specification) where T : class =>
        specification.AsNoTracking ? query.AsNoTracking() : query;
}

public sealed class AsNoTrackingWithIdentityResolutionEvaluator : IEvaluator
{
    public static AsNoTrackingWithIdentityResolutionEvaluator Instance { get; } = new();
    public bool IsCriteriaEvaluator => false;

    public IQueryable<T> GetQuery<T>(IQueryable<T> query, ISpecification<T> specification) where T : class =>
        specification.AsNoTrackingWithIdentityResolution ? query.AsNoTrackingWithIdentityResolution() : query;
}

public sealed class AsTrackingEvaluator : IEvaluator
{
    public static AsTrackingEvaluator Instance { get; } = new();
    public bool IsCriteriaEvaluator => false;

    public IQueryable<T> GetQuery<T>(IQueryable<T> query, ISpecification<T> specification) where T : class =>
        specification.AsTracking ? query.AsTracking() : query;
}

public sealed class IgnoreQueryFiltersEvaluator : IEvaluator
{
    public static IgnoreQueryFiltersEvaluator Instance { get; } = new();
    public bool IsCriteriaEvaluator => true;

    public IQueryable<T> GetQuery<T>(IQueryable<T> query, ISpecification<T> specification) where T : class =>
        specification.IgnoreQueryFilters ? query.IgnoreQueryFilters() : query;
}

public sealed class AsSplitQueryEvaluator : IEvaluator
{
    public static AsSplitQueryEvaluator Instance { get; } = new();
    public bool IsCriteriaEvaluator => false;

    public IQueryable<T> GetQuery<T>(IQueryable<T> query, ISpecification<T> specification) where T : class =>
        specification.AsSplitQuery ? query.AsSplitQuery() : query;
}
