/*
 * Full repository contract that merges the read-only queries with the specification read and write
 * repositories. It adds single and range change operations (attach, detach, add, update, remove),
 * bulk insert and upsert, and set-based update and delete, each of which returns an int count. It
 * also exposes IQueryable, either raw or filtered by a specification, for callers who build their
 * own queries.
 */
using SeldeVia.SharedKernel.Specifications;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Query;

namespace StrategyCenter.Core.Abstractions;

public interface IRepository<TEntity> : IReadOnlyRepository<TEntity>,
    ISpecificationRepository<TEntity>,
    ISpecificationReadOnlyRepository<TEntity>
    where TEntity : class
{
    void Attach(TEntity entity);
    void Detach(TEntity entity);
    void Add(TEntity entity);

    void AddRange(IEnumerable<TEntity> entities);

    Task BulkInsert(IEnumerable<TEntity> entities);

    Task Upsert(TEntity entity, Expression<Func<TEntity, object>> expression);

    Task UpsertRange(IEnumerable<TEntity> entities);

    void Update(TEntity entity);

    void UpdateRange(IEnumerable<TEntity> entities);

    /// <summary>
    /// setPropertyCalls uses EF Core's SetPropertyCalls builder to describe the column assignments
    /// applied to the rows matching expression.
    /// </summary>
    Task<int> BulkUpdateAsync(Expression<Func<TEntity, bool>> expression,
        Expression<Func<SetPropertyCalls<TEntity>, SetPropertyCalls<TEntity>>> setPropertyCalls);
    
    void Remove(TEntity entity);

    void RemoveRange(IEnumerable<TEntity> entities);

    Task<int> BulkRemoveAsync(Expression<Func<TEntity, bool>> expression);

    IQueryable<TEntity> GetQueryable();
    
    IQueryable<TEntity> GetQueryable(ISpecification<TEntity> specification);
}
