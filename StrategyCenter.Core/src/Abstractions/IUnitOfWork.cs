/*
 * Declares the data-access contract for the core layer. It covers explicit transaction control
 * with ReadCommitted as the default isolation, a commit call that returns an int, SQL Server and
 * Npgsql provider flags, and a DbParameter factory. It also exposes EF Core's DbContext and
 * DatabaseFacade and offers one generic IRepository per domain entity.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.TradingSymbolRoots;
using System.Data;
using System.Data.Common;

namespace StrategyCenter.Core.Abstractions;

public interface IUnitOfWork
{
	#region
	/// <summary>
	/// Isolation falls back to ReadCommitted when omitted. The commit and rollback calls below take
	/// only a cancellation token, so no transaction handle passes between these three calls.
	/// </summary>
	Task BeginTransactionAsync(IsolationLevel isolationLevel = IsolationLevel.ReadCommitted, CancellationToken cancellationToken = default);
	Task CommitTransactionAsync(CancellationToken cancellationToken = default);
	Task RollBackTransactionAsync(CancellationToken cancellationToken = default);
	#endregion

	/// <summary>
	/// Distinct from CommitTransactionAsync: this one returns an int, while the transaction methods
	/// return a plain Task.
	/// </summary>
	Task<int> CommitAsync(CancellationToken cancellationToken = default);
	/// <summary>
	/// Returns the ADO.NET base type built from a name and an untyped value, so callers need not
	/// reference a concrete provider's parameter class.
	/// </summary>
	DbParameter CreateParameter(string name, object value);

	#region properties
	/// <summary>
	/// Two independent flags, one per provider, let callers pick SQL Server or PostgreSQL-specific
	/// code paths.
	/// </summary>
	bool IsSqlServer { get; }
	bool IsNpgsql { get; }

	/// <summary>
	/// Exposes EF Core's own objects, giving callers access beside the repositories below.
	/// </summary>
	DatabaseFacade Database { get; }
	DbContext Context { get; }
	#endregion

	#region
	// Abstract type for any repository
	public IRepository<AuditLogEntity> AuditLogRepository { get; }
	public IRepository<EventLogEntity> EventLogRepository { get; }
	public IRepository<InstrumentEntity> InstrumentRepository { get; }
	public IRepository<MarketHoursEntity> MarketHoursRepository { get; }
	public IRepository<InternalOrderEntity> InternalOrderRepository { get; }
	public IRepository<OrderEntity> OrderRepository { get; }
	public IRepository<PerformanceOverviewEntity> PerformanceOverviewRepository    { get; }
	public IRepository<PortfolioEntity> PortfolioRepository { get; }
	public IRepository<PositionChangeLogEntity> PositionChangeLogRepository { get; }
	public IRepository<StrategyEntity> StrategyRepository { get; }
	public IRepository<StrategyTagEntity> StrategyTagRepository { get; }
	public IRepository<TransactionEntity> TransactionRepository { get; }
	public IRepository<UserEntity> UserRepository { get; }
	public IRepository<ContractRollRuleEntity> ContractRollRuleRepository { get; }
	public IRepository<ContractSettlementRuleEntity> ContractSettlementRuleRepository { get; }
	public IRepository<StrategySignalEntity> StrategySignalRepository { get; }
	public IRepository<TradingSymbolRootEntity> TradingSymbolRootRepository { get; }
	#endregion
}
