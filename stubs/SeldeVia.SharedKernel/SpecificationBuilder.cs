// Stand-in for the maker's shared kernel library (not served by any registry): only the members the project calls.
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;

namespace SeldeVia.SharedKernel.Specifications.Builders;

/// <summary>
/// Fluent builder behind Specification.Query.
/// </summary>
public class SpecificationBuilder<T>
    where T : class
{
    internal SpecificationBuilder(Specification<T> specification) => Specification = specification;

    internal Specification<T> Specification { get; }

    /// <summary>Several Where calls are ANDed.</summary>
    public SpecificationBuilder<T> Where(Expression<Func<T, bool>> criteria)
    {
        Specification.Wheres.Add(criteria);
        return this;
    }

    public IncludableSpecificationBuilder<T, TProperty> Include<TProperty>(Expression<Func<T, TProperty>> navigation)
    {
        Func<IQueryable<T>, IIncludableQueryable<T, TProperty>> chain = query => query.Include(navigation);
        Specification.Includes.Add(chain);
        return new IncludableSpecificationBuilder<T, TProperty>(Specification, Specification.Includes.Count - 1, chain);
    }

    public SpecificationBuilder<T> OrderBy<TKey>(Expression<Func<T, TKey>> key) =>
        Order(query => query.OrderBy(key), query => ((IOrderedQueryable<T>)query).ThenBy(key));

    public SpecificationBuilder<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> key) =>
        Order(query => query.OrderByDescending(key), query => ((IOrderedQueryable<T>)query).ThenByDescending(key));

    public SpecificationBuilder<T> ThenBy<TKey>(Expression<Func<T, TKey>> key) => OrderBy(key);

    public SpecificationBuilder<T> AsNoTracking()
    {
        Specification.AsNoTracking = true;
        return this;
    }

    // The first key orders the query; every later key only breaks its ties.
    private SpecificationBuilder<T> Order(Func<IQueryable<T>, IQueryable<T>> first, Func<IQueryable<T>, IQueryable<T>> then)
    {
        Specification.Orders.Add(Specification.Orders.Count == 0 ? first : then);
        return this;
    }
}

public class IncludableSpecificationBuilder<T, TProperty> : SpecificationBuilder<T>
    where T : class
{
    private readonly int _index;
    private readonly Func<IQueryable<T>, IIncludableQueryable<T, TProperty>> _chain;

    internal IncludableSpecificationBuilder(Specification<T> specification, int index,
        Func<IQueryable<T>, IIncludableQueryable<T, TProperty>> chain) : base(specification)
    {
        _index = index;
        _chain = chain;
    }

    public IncludableSpecificationBuilder<T, TNext> ThenInclude<TNext>(Expression<Func<TProperty, TNext>> navigation)
    {
        var previous = _chain;
        Func<IQueryable<T>, IIncludableQueryable<T, TNext>> chain = query => previous(query).ThenInclude(navigation);
        Specification.Includes[_index] = chain;
        return new IncludableSpecificationBuilder<T, TNext>(Specification, _index, chain);
    }
}
