using System.Linq.Expressions;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Query;
using Npgsql;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Infrastructure.Persistence.BulkInsertHelpers;

namespace StrategyCenter.Infrastructure.Persistence;

/// <summary>
/// Generic EF Core repository over the shared <see cref="SqlDbContext"/>, for SQL Server and
/// PostgreSQL. Plain members only change the change tracker (the caller commits through the unit of
/// work). Upsert, UpsertRange, BulkInsert, BulkUpdateAsync and BulkRemoveAsync write immediately.
/// </summary>
public class BaseRepository<TEntity>(SqlDbContext context) : IRepository<TEntity>
    where TEntity : class
{
    private readonly SqlDbContext _context = context;

    private DbSet<TEntity> Set => _context.Set<TEntity>();

    /// <summary>
    /// The set typed as IQueryable. On net10.0, DbSet is also an IAsyncEnumerable, so calling the
    /// async LINQ operators on it directly would be ambiguous with System.Linq.AsyncEnumerable.
    /// </summary>
    private IQueryable<TEntity> Query => _context.Set<TEntity>();

    #region Reads

    public async Task<Maybe<TEntity>> GetByIdAsync<TId>(TId id, CancellationToken cancellationToken = default) =>
        id is null
            ? Maybe<TEntity>.Null
            : Maybe<TEntity>.With(await Set.FindAsync(new object?[] { id }, cancellationToken));

    public Task<List<TEntity>> ListAsync(CancellationToken cancellationToken = default) =>
        Query.ToListAsync(cancellationToken);

    public Task<List<TEntity>> ListAsync(Expression<Func<TEntity, bool>> expression, bool asNoTracking = false,
        CancellationToken cancellationToken = default)
    {
        var query = Query.Where(expression);
        return (asNoTracking ? query.AsNoTracking() : query).ToListAsync(cancellationToken);
    }

    public Task<List<TResult>> ListAsync<TResult>(string rawSql, SqlParameter[] parameters,
        CancellationToken cancellationToken = default) =>
        _context.Database.SqlQueryRaw<TResult>(rawSql, parameters).ToListAsync(cancellationToken);

    public Task<List<TResult>> ListAsync<TResult>(string rawSql, NpgsqlParameter[] parameters,
        CancellationToken cancellationToken = default) =>
        _context.Database.SqlQueryRaw<TResult>(rawSql, parameters).ToListAsync(cancellationToken);

    public Task<int> CountAsync(CancellationToken cancellationToken = default) =>
        Query.CountAsync(cancellationToken);

    public Task<int> CountAsync(Expression<Func<TEntity, bool>> expression, CancellationToken cancellationToken = default) =>
        Query.CountAsync(expression, cancellationToken);

    public Task<bool> AnyAsync(CancellationToken cancellationToken = default) =>
        Query.AnyAsync(cancellationToken);

    public Task<bool> AnyAsync(Expression<Func<TEntity, bool>> expression, CancellationToken cancellationToken = default) =>
        Query.AnyAsync(expression, cancellationToken);

    public async Task<PaginationResult<TEntity>> GetPaginationResultAsync(ISpecification<TEntity> specification,
        PaginationQuery paginationQuery, CancellationToken cancellationToken = default)
    {
        // The total counts the filter only; ordering, includes and paging do not change it.
        var totalCount = await SpecificationEvaluator.Default
            .GetQuery(Query, specification, evaluateCriteriaOnly: true)
            .CountAsync(cancellationToken);
        var data = await GetQueryable(specification)
            .Skip(paginationQuery.SkipCount)
            .Take(paginationQuery.PageSize)
            .ToListAsync(cancellationToken);
        return ToPage(totalCount, paginationQuery, data);
    }

    public async Task<PaginationResult<TEntity>> GetPaginationResultAsync(IQueryable<TEntity> queryable,
        PaginationQuery paginationQuery, CancellationToken cancellationToken = default)
    {
        var totalCount = await queryable.CountAsync(cancellationToken);
        var data = await queryable
            .Skip(paginationQuery.SkipCount)
            .Take(paginationQuery.PageSize)
            .ToListAsync(cancellationToken);
        return ToPage(totalCount, paginationQuery, data);
    }

    public async Task<Maybe<TEntity>> FirstOrDefaultAsync(ISpecification<TEntity> specification,
        CancellationToken cancellationToken = default) =>
        Maybe<TEntity>.With(await GetQueryable(specification).FirstOrDefaultAsync(cancellationToken));

    public Task<List<TEntity>> ListAsync(ISpecification<TEntity> specification, CancellationToken cancellationToken = default) =>
        GetQueryable(specification).ToListAsync(cancellationToken);

    public Task<bool> AnyAsync(ISpecification<TEntity> specification, CancellationToken cancellationToken = default) =>
        SpecificationEvaluator.Default.GetQuery(Query, specification, evaluateCriteriaOnly: true).AnyAsync(cancellationToken);

    public IQueryable<TEntity> GetQueryable() => Query;

    public IQueryable<TEntity> GetQueryable(ISpecification<TEntity> specification) =>
        SpecificationEvaluator.Default.GetQuery(Query, specification);

    #endregion

    #region Tracked writes (saved by the unit of work)

    /// <summary>
    /// Tracks the entity alone as unchanged, not the graph it references: an entity handed over from
    /// another scope (a domain event's) may reference instances this context already tracks.
    /// </summary>
    public void Attach(TEntity entity) => _context.Entry(entity).State = EntityState.Unchanged;

    public void Detach(TEntity entity) => _context.Entry(entity).State = EntityState.Detached;

    public void Add(TEntity entity) => Set.Add(entity);

    public void AddRange(IEnumerable<TEntity> entities) => Set.AddRange(entities);

    public void Update(TEntity entity) => Set.Update(entity);

    public void UpdateRange(IEnumerable<TEntity> entities) => Set.UpdateRange(entities);

    public void Remove(TEntity entity) => Set.Remove(entity);

    public void RemoveRange(IEnumerable<TEntity> entities) => Set.RemoveRange(entities);

    #endregion

    #region Immediate writes

    /// <summary>
    /// Inserts the entities at once without tracking them afterwards. SQL Server uses SqlBulkCopy
    /// (no domain events, no audit rows, generated keys are not read back). PostgreSQL uses
    /// AddRange and SaveChangesAsync, then detaches the rows again. Pending domain events on the
    /// entities are cleared first on both providers, so neither dispatches them.
    /// </summary>
    public async Task BulkInsert(IEnumerable<TEntity> entities)
    {
        // Materialised once: callers may pass deferred sequences that must not run twice.
        var list = entities.ToList();
        if (list.Count == 0)
            return;

        foreach (var entity in list.OfType<IEntity>())
            entity.ClearDomainEvents();

        if (_context.Database.IsSqlServer())
        {
            await _context.BulkInsertAsync(list);
            return;
        }

        Set.AddRange(list);
        try
        {
            await _context.SaveChangesAsync();
        }
        finally
        {
            // Detached on failure too, so a later commit does not retry a half-done bulk insert.
            foreach (var entity in list)
                _context.Entry(entity).State = EntityState.Detached;
        }
    }

    /// <summary>
    /// Inserts the entity, or copies its values onto the row with the same primary key, and saves.
    /// The expression names that key (s => s.Id).
    /// </summary>
    public async Task Upsert(TEntity entity, Expression<Func<TEntity, object>> expression)
    {
        await UpsertCoreAsync(entity, default);
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Inserts each entity or updates the row with the same primary key, then saves once.
    /// </summary>
    public async Task UpsertRange(IEnumerable<TEntity> entities)
    {
        // Materialised once: PortfolioService.CalculateDailyPnlAsync returns a deferred sequence
        // with a running total, and each enumeration would give different values.
        var list = entities.ToList();
        if (list.Count == 0)
            return;

        foreach (var entity in list)
            await UpsertCoreAsync(entity, default);
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Runs one UPDATE for the matching rows. Unchanged tracked entities that match are reloaded,
    /// so the context does not keep serving the old values.
    /// </summary>
    public async Task<int> BulkUpdateAsync(Expression<Func<TEntity, bool>> expression,
        Expression<Func<SetPropertyCalls<TEntity>, SetPropertyCalls<TEntity>>> setPropertyCalls)
    {
        var affected = await Query.Where(expression).ExecuteUpdateAsync(setPropertyCalls);
        if (affected > 0)
        {
            foreach (var entry in TrackedMatches(expression).Where(e => e.State == EntityState.Unchanged))
                await entry.ReloadAsync();
        }

        return affected;
    }

    /// <summary>
    /// Runs one DELETE for the matching rows. Tracked entities that match are detached, so adding
    /// a new entity with the same key, or saving, does not fail on a row that no longer exists.
    /// </summary>
    public async Task<int> BulkRemoveAsync(Expression<Func<TEntity, bool>> expression)
    {
        var affected = await Query.Where(expression).ExecuteDeleteAsync();
        if (affected > 0)
        {
            foreach (var entry in TrackedMatches(expression))
                entry.State = EntityState.Detached;
        }

        return affected;
    }

    #endregion

    #region Helpers

    private static PaginationResult<TEntity> ToPage(int totalCount, PaginationQuery paginationQuery, List<TEntity> data)
    {
        var totalPages = (int)Math.Ceiling(totalCount / (double)paginationQuery.PageSize);
        return new PaginationResult<TEntity>(totalCount, totalPages, paginationQuery.Page, paginationQuery.PageSize, data);
    }

    /// <summary>
    /// Finds the row by the entity's primary key (tracked instance first, then the database) and
    /// copies the entity's values onto it, or adds the entity when there is none. This also covers
    /// an entity read with AsNoTracking, or a new instance whose key is already tracked.
    /// </summary>
    private async Task UpsertCoreAsync(TEntity entity, CancellationToken cancellationToken)
    {
        var entry = _context.Entry(entity);
        TEntity? existing;
        if (entry.State != EntityState.Detached)
        {
            existing = entity;
        }
        else if (!entry.IsKeySet)
        {
            // A store-generated key that is not set yet: always a new row.
            existing = null;
        }
        else
        {
            var keyValues = entry.Metadata.FindPrimaryKey()!.Properties
                .Select(p => entry.CurrentValues[p])
                .ToArray();
            existing = await Set.FindAsync(keyValues, cancellationToken);
        }

        if (existing is null)
        {
            Set.Add(entity);
            return;
        }

        var existingEntry = _context.Entry(existing);
        if (!ReferenceEquals(existing, entity))
            existingEntry.CurrentValues.SetValues(entity); // same key, so only non-key values change
        if (existingEntry.State == EntityState.Deleted)
            existingEntry.State = EntityState.Modified;
    }

    /// <summary>
    /// Tracked, non-Added entities the predicate matches when run in memory. A predicate that
    /// cannot run in memory (EF.Functions, unloaded navigations) counts as no match.
    /// </summary>
    private List<EntityEntry<TEntity>> TrackedMatches(Expression<Func<TEntity, bool>> expression)
    {
        var entries = _context.ChangeTracker.Entries<TEntity>()
            .Where(e => e.State != EntityState.Added)
            .ToList();
        if (entries.Count == 0)
            return entries;

        var predicate = expression.Compile();
        return entries.Where(e =>
        {
            try
            {
                return predicate(e.Entity);
            }
            catch (Exception)
            {
                return false;
            }
        }).ToList();
    }

    #endregion
}
