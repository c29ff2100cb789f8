/*
 * Saves entity changes and, when auditing is on, writes one audit row per changed entry. Before
 * the save it snapshots the Added, Modified and Deleted entries that pass every filter. After the
 * save it fills in the id, time and JSON columns of each snapshot and saves those rows in a second
 * save. The async path also dispatches domain events between the main save and the audit save, and
 * only when no transaction is open.
 */
using System.Text.Encodings.Web;
using System.Reflection;
using System.Text.Json;
using SeldeVia.SharedKernel;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Audit;
using StrategyCenter.Core.Domain.Entities.TradingSymbolRoots;
using StrategyCenter.Core.Domain.Common;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using StrategyCenter.Infrastructure.Persistence.Configurations;
using StrategyCenter.Core.Domain;

namespace StrategyCenter.Infrastructure.Persistence;

public sealed class SqlDbContext : DbContext
{
    private readonly IDomainEventDispatcher _domainEventDispatcher;
    /// <summary>
    /// Shared by the three audit JSON columns. Relaxed escaping keeps non-ASCII text readable, and
    /// indented output makes the rows larger.
    /// </summary>
    private readonly JsonSerializerOptions options;
    public SqlDbContext(DbContextOptions<SqlDbContext> options, IDomainEventDispatcher _domainEventDispatcher) : base(options)
    {
        this._domainEventDispatcher = _domainEventDispatcher;
        AuditLogs = [];
        this.options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            WriteIndented = true
        };
    }

    /// <summary>
    /// Holds the snapshots for the save in progress. BeforeSaveChanges replaces it and
    /// AfterSaveChanges reads it.
    /// </summary>
    private List<InternalAuditLogEntity> AuditLogs { get; set; }

    #region SaveChanges

    private Task BeforeSaveChanges()
    {
        if (AuditConfig.Options.AuditEnabled)
        {
            AuditLogs = [];
            foreach (var entry in ChangeTracker.Entries())
            {
                // Only Added, Modified and Deleted entries reach the audit.
                if (entry.State is EntityState.Detached or EntityState.Unchanged)
                    continue;
                // Every filter has to return true. A single false excludes the entry, and with no
                // filters every changed entry is kept.
                if (AuditConfig.Options.EntityFilters.Any(entityFilter => !entityFilter.Invoke(entry)))
                    continue;

                // The snapshot is taken before the save, because after a save EF Core marks
                // entries Unchanged and their original values are gone.
                AuditLogs.Add(new(entry));
            }
        }

        return Task.CompletedTask;
    }

    private async Task AfterSaveChanges(CancellationToken cancellationToken)
    {
        if (AuditLogs != null && AuditLogs.Count > 0)
        {
            foreach (var auditLog in AuditLogs)
            {
                // Runs only after the main save. A log whose OldValues and NewValues are both
                // empty at that point is skipped and gets no row.
                auditLog.AddGeneratedValues();
                if (auditLog.OldValues.Count == 0 && auditLog.NewValues.Count == 0)
                    continue;
                auditLog.Id = AuditLogId.New();
                auditLog.Datetime = DateTimeWrapper.Now;

                auditLog.OldValue = JsonSerializer.Serialize(auditLog.OldValues, options);
                auditLog.NewValue = JsonSerializer.Serialize(auditLog.NewValues, options);
                auditLog.RecordId = JsonSerializer.Serialize(auditLog.KeyValues, options);

                // The snapshot is added to the AuditLogEntity set, so it has to be that type or
                // derive from it.
                Set<AuditLogEntity>().Add(auditLog);
            }
            // Calls the base method rather than the override, so the audit rows are neither
            // audited themselves nor cause events to be dispatched again.
            await base.SaveChangesAsync(cancellationToken);
        }
    }

    public override int SaveChanges()
    {
        // Blocks on the async helpers. This synchronous path never dispatches domain events, so
        // only SaveChangesAsync raises them.
        BeforeSaveChanges().Wait();
        var result = base.SaveChanges();
        AfterSaveChanges(CancellationToken.None).Wait();

        return result;
    }

    public override async Task<int> SaveChangesAsync(CancellationToken cancellationToken = default)
    {
        await BeforeSaveChanges();
        var result = await base.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        // Collected after the save, from tracked IEntity instances that still hold events.
        var entities = ChangeTracker
            .Entries<IEntity>()
            .Select(e => e.Entity)
            .Where(e => e.GetDomainEvents().Any())
            .ToArray();

        // Events are raised only after the data is committed, so handlers see persisted state:
        // inside an open transaction they stay on the entities for the save after its commit.
        // They run before the audit rows are saved.
        if (Database.CurrentTransaction is null)
            await _domainEventDispatcher.DispatchAndClearDomainEvents(entities);
        await AfterSaveChanges(cancellationToken);

        return result;
    }

    #endregion


    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);

        // ApplyConfigurationsFromAssembly only creates configurations that have a parameterless
        // constructor. The three below need the DatabaseFacade, so they are applied by hand.
        modelBuilder.ApplyConfigurationsFromAssembly(typeof(SqlDbContext).Assembly);

        modelBuilder.ApplyConfiguration(new AuditLogConfiguration(Database));
        modelBuilder.ApplyConfiguration(new PositionChangeLogConfiguration(Database));
        modelBuilder.ApplyConfiguration(new EventLogConfiguration(Database));
    }
}
