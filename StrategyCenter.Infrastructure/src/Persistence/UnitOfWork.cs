/*
 * Wraps one scoped SqlDbContext as a unit of work. Repositories are created on demand and all
 * share that context, so changes made through any of them go out in one CommitAsync. It holds at
 * most one transaction. BeginTransactionAsync opens it, CommitTransactionAsync saves pending
 * changes, commits and then saves again so held-back domain events are raised, and
 * RollBackTransactionAsync discards it. CreateParameter gives raw SQL a parameter type that
 * matches the provider.
 */
using System.Data;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using Npgsql;
using StrategyCenter.Core.Abstractions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.TradingSymbolRoots;

namespace StrategyCenter.Infrastructure.Persistence;

public class UnitOfWork(SqlDbContext dbContext) : IUnitOfWork
{
    private readonly SqlDbContext _dbContext = dbContext;
    /// <summary>
    /// A null value means no transaction is open through this unit of work. A non-null value is
    /// shared by Commit and RollBack.
    /// </summary>
    private IDbContextTransaction? _dbTransaction;
    private IRepository<AuditLogEntity>? _auditLogRepository;
    private IRepository<EventLogEntity>? _eventLogRepository;
    private IRepository<InstrumentEntity>? _instrumentRepository;
    private IRepository<MarketHoursEntity>? _marketHoursRepository;
    private IRepository<InternalOrderEntity>? _internalOrderRepository;
    private IRepository<OrderEntity>? _orderRepository;
    private IRepository<PerformanceOverviewEntity>? _performanceOverviewRepository;
    private IRepository<PortfolioEntity>? _portfolioRepository;
    private IRepository<PositionChangeLogEntity>? _positionChangeLogRepository;
    private IRepository<StrategyEntity>? _strategyRepository;
    private IRepository<StrategyTagEntity>? _strategyTagRepository;
    private IRepository<TransactionEntity>? _transactionRepository;
    private IRepository<UserEntity>? _userRepository;
    private IRepository<ContractRollRuleEntity>? _contractRollRuleRepository;
    private IRepository<ContractSettlementRuleEntity>? _contractSettlementRuleRepository;
    private IRepository<StrategySignalEntity>? _strategySignalRepository;
    private IRepository<TradingSymbolRootEntity>? _tradingSymbolRootRepository;

    public bool IsNpgsql => _dbContext.Database.IsNpgsql();

    public bool IsSqlServer => _dbContext.Database.IsSqlServer();

    public DatabaseFacade Database => _dbContext.Database;

    public DbContext Context => _dbContext;

    /// <summary>
    /// Each repository is built on first access and then reused. Every repository wraps the same
    /// _dbContext, so their pending changes are all written by a single SaveChangesAsync.
    /// </summary>
    public IRepository<AuditLogEntity> AuditLogRepository => _auditLogRepository ??= new BaseRepository<AuditLogEntity>(_dbContext);
    public IRepository<EventLogEntity> EventLogRepository => _eventLogRepository ??= new BaseRepository<EventLogEntity>(_dbContext);
    public IRepository<InstrumentEntity> InstrumentRepository => _instrumentRepository ??= new BaseRepository<InstrumentEntity>(_dbContext);
    public IRepository<MarketHoursEntity> MarketHoursRepository => _marketHoursRepository ??= new BaseRepository<MarketHoursEntity>(_dbContext);
    public IRepository<InternalOrderEntity> InternalOrderRepository => _internalOrderRepository ??= new BaseRepository<InternalOrderEntity>(_dbContext);
    public IRepository<OrderEntity> OrderRepository => _orderRepository ??= new BaseRepository<OrderEntity>(_dbContext);
    public IRepository<PerformanceOverviewEntity> PerformanceOverviewRepository => _performanceOverviewRepository ??= new BaseRepository<PerformanceOverviewEntity>(_dbContext);
    public IRepository<PortfolioEntity> PortfolioRepository => _portfolioRepository ??= new BaseRepository<PortfolioEntity>(_dbContext);
    public IRepository<PositionChangeLogEntity> PositionChangeLogRepository => _positionChangeLogRepository ??= new BaseRepository<PositionChangeLogEntity>(_dbContext);
    public IRepository<StrategyEntity> StrategyRepository => _strategyRepository ??= new BaseRepository<StrategyEntity>(_dbContext);
    public IRepository<StrategyTagEntity> StrategyTagRepository => _strategyTagRepository ??= new BaseRepository<StrategyTagEntity>(_dbContext);
    public IRepository<TransactionEntity> TransactionRepository => _transactionRepository ??= new BaseRepository<TransactionEntity>(_dbContext);
    public IRepository<UserEntity> UserRepository => _userRepository ??= new BaseRepository<UserEntity>(_dbContext);
    public IRepository<ContractRollRuleEntity> ContractRollRuleRepository => _contractRollRuleRepository ??= new BaseRepository<ContractRollRuleEntity>(_dbContext);
    public IRepository<ContractSettlementRuleEntity> ContractSettlementRuleRepository => _contractSettlementRuleRepository ??= new BaseRepository<ContractSettlementRuleEntity>(_dbContext);
    public IRepository<StrategySignalEntity> StrategySignalRepository => _strategySignalRepository ??= new BaseRepository<StrategySignalEntity>(_dbContext);
    public IRepository<TradingSymbolRootEntity> TradingSymbolRootRepository => _tradingSymbolRootRepository ??= new BaseRepository<TradingSymbolRootEntity>(_dbContext);


    public async Task BeginTransactionAsync(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted, CancellationToken cancellationToken = default)
    {
        // A second call while a transaction is open does nothing. The first transaction and its
        // isolation level stay in effect.
        if (_dbTransaction is null)
        {
            _dbTransaction = await _dbContext.Database.BeginTransactionAsync(isolationLevel, cancellationToken);
        }
    }

    public async Task CommitTransactionAsync(CancellationToken cancellationToken = default)
    {
        // With no open transaction this method saves nothing, and pending changes wait for
        // CommitAsync.
        if (_dbTransaction is not null)
        {
            // Pending changes, and with auditing their audit rows, are saved inside the transaction
            // before it commits, so they are stored together or not at all.
            await CommitAsync(cancellationToken);
            // If the save above throws, execution never gets here and _dbTransaction stays set, so
            // the caller can still roll back.
            await _dbTransaction.CommitAsync(cancellationToken);
            // Cleared so that a later BeginTransactionAsync can open a new transaction.
            _dbTransaction = null;
            // The save inside the transaction held back its domain events; this one raises them.
            await CommitAsync(cancellationToken);
        }
    }

    public async Task RollBackTransactionAsync(CancellationToken cancellationToken = default)
    {
        if (_dbTransaction is not null)
        {
            // Events raised during the rolled-back work were never dispatched. They remain on the
            // entities until a later save outside a transaction.
            await _dbTransaction.RollbackAsync(cancellationToken);
            _dbTransaction = null;
        }
    }

    /// <summary>
    /// Goes through the SqlDbContext override, so auditing applies. Outside a transaction this is
    /// also where domain events are dispatched.
    /// </summary>
    public async Task<int> CommitAsync(CancellationToken cancellationToken = default) => await _dbContext.SaveChangesAsync(cancellationToken);

    /// <summary>
    /// Npgsql gets an NpgsqlParameter. Every other provider gets a SqlParameter, which matches the
    /// two providers that DependencyInjection can register.
    /// </summary>
    public DbParameter CreateParameter(string name, object value) => IsNpgsql ? new NpgsqlParameter(name, value) : new SqlParameter(name, value);
}
