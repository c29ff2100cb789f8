/*
 * Read-only query contract over one entity type: lookup by id, listing, counting, existence checks
 * and paged results. Lookup by id returns Maybe, so a missing row comes back as a value rather
 * than null. Raw SQL listing has two overloads, one taking SQL Server parameters and one taking
 * PostgreSQL parameters, and both project rows into a caller-chosen result type. Paging accepts
 * either a specification or an already-built IQueryable, together with a PaginationQuery.
 */
using System.Linq.Expressions;
using SeldeVia.SharedKernel.Monads;
using SeldeVia.SharedKernel.Specifications;
using Microsoft.Data.SqlClient;
using Npgsql;
using StrategyCenter.Core.Domain.Shared;

namespace StrategyCenter.Core.Abstractions;

public interface IReadOnlyRepository<TEntity>
    where TEntity : class
{
    /// <summary>
    /// The id type is a generic parameter, so strongly typed ids can be passed without conversion.
    /// </summary>
    Task<Maybe<TEntity>> GetByIdAsync<TId>(TId id, CancellationToken cancellationToken = default);

    Task<List<TEntity>> ListAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// asNoTracking defaults to false, so results are tracked unless the caller opts out.
    /// </summary>
    Task<List<TEntity>> ListAsync(Expression<Func<TEntity, bool>> expression,
        bool asNoTracking = false,
        CancellationToken cancellationToken = default);

    Task<List<TResult>> ListAsync<TResult>(string rawSql,
        SqlParameter[] parameters,
        CancellationToken cancellationToken = default);

    Task<List<TResult>> ListAsync<TResult>(string rawSql,
        NpgsqlParameter[] parameters,
        CancellationToken cancellationToken = default);

    Task<int> CountAsync(CancellationToken cancellationToken = default);

    Task<int> CountAsync(Expression<Func<TEntity, bool>> expression, CancellationToken cancellationToken = default);
    Task<bool> AnyAsync(CancellationToken cancellationToken = default);

    Task<bool> AnyAsync(Expression<Func<TEntity, bool>> expression, CancellationToken cancellationToken = default);
    
    Task<PaginationResult<TEntity>> GetPaginationResultAsync(ISpecification<TEntity> specification,
        PaginationQuery paginationQuery,
        CancellationToken cancellationToken = default);

    Task<PaginationResult<TEntity>> GetPaginationResultAsync(IQueryable<TEntity> queryable,
        PaginationQuery paginationQuery,
        CancellationToken cancellationToken = default);
}
