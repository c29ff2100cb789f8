// Stand-in for the maker's shared kernel library (not served by any registry): only the members the project calls.
using System.Linq.Expressions;
using SeldeVia.SharedKernel.Monads;
using SeldeVia.SharedKernel.Specifications.Builders;

namespace SeldeVia.SharedKernel.Specifications;

/// <summary>
/// What a query asks for: filters, includes, order, paging and tracking, applied by the evaluators.
/// </summary>
public interface ISpecification<T>
{
    IReadOnlyList<Expression<Func<T, bool>>> WhereExpressions { get; }

    /// <summary>Each entry applies one Include with its ThenIncludes.</summary>
    IReadOnlyList<Func<IQueryable<T>, IQueryable<T>>> IncludeChains { get; }

    /// <summary>The first entry applies OrderBy(Descending), the rest ThenBy.</summary>
    IReadOnlyList<Func<IQueryable<T>, IQueryable<T>>> OrderChain { get; }

    int? Skip { get; }

    int? Take { get; }

    bool AsNoTracking { get; }

    bool AsNoTrackingWithIdentityResolution { get; }

    bool AsTracking { get; }

    bool IgnoreQueryFilters { get; }

    bool AsSplitQuery { get; }
}

public interface ISpecification<T, TResult> : ISpecification<T>
{
    Expression<Func<T, TResult>>? Selector { get; }

    Expression<Func<T, IEnumerable<TResult>>>? SelectorMany { get; }
}

public class Specification<T> : ISpecification<T>
    where T : class
{
    internal readonly List<Expression<Func<T, bool>>> Wheres = new();
    internal readonly List<Func<IQueryable<T>, IQueryable<T>>> Includes = new();
    internal readonly List<Func<IQueryable<T>, IQueryable<T>>> Orders = new();

    public Specification() => Query = new SpecificationBuilder<T>(this);

    protected SpecificationBuilder<T> Query { get; }

    public IReadOnlyList<Expression<Func<T, bool>>> WhereExpressions => Wheres;

    public IReadOnlyList<Func<IQueryable<T>, IQueryable<T>>> IncludeChains => Includes;

    public IReadOnlyList<Func<IQueryable<T>, IQueryable<T>>> OrderChain => Orders;

    public int? Skip { get; internal set; }

    public int? Take { get; internal set; }

    public bool AsNoTracking { get; internal set; }

    public bool AsNoTrackingWithIdentityResolution { get; internal set; }

    public bool AsTracking { get; internal set; }

    public bool IgnoreQueryFilters { get; internal set; }

    public bool AsSplitQuery { get; internal set; }
}

public interface ISpecificationReadOnlyRepository<T>
    where T : class
{
    Task<Maybe<T>> FirstOrDefaultAsync(ISpecification<T> specification, CancellationToken cancellationToken = default);

    Task<List<T>> ListAsync(ISpecification<T> specification, CancellationToken cancellationToken = default);

    Task<bool> AnyAsync(ISpecification<T> specification, CancellationToken cancellationToken = default);
}

public interface ISpecificationRepository<T> : ISpecificationReadOnlyRepository<T>
    where T : class
{
}
