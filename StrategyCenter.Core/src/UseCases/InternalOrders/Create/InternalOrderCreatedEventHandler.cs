/*
 * Turns a newly created internal order into stored transactions. It reads the strategy's current
 * open quantity for the symbol and has the transaction service build transactions from the order.
 * It then saves those transactions and marks the order Done with its dealt time in one database
 * transaction. Afterwards it replays the new transactions against the starting position and
 * archives the strategy's transactions for the symbol each time the running position reaches zero.
 */
using System.Linq.Dynamic.Core;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Entities.InternalOrders.Events;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.InternalOrders.Create;

internal sealed class InternalOrderCreatedEventHandler : IDomainEventHandler<InternalOrderCreatedEvent>
{
	private readonly IUnitOfWork _unitOfWork;
	private readonly ITransactionService _transactionService;

	public InternalOrderCreatedEventHandler(IUnitOfWork _unitOfWork, ITransactionService _transactionService, ILogger<InternalOrderCreatedEvent> _logger)
	{
		this._unitOfWork = _unitOfWork;
		this._transactionService = _transactionService;
	}

	[AllowAnonymous]
	public async Task Handle(InternalOrderCreatedEvent domainEvent, CancellationToken cancellationToken)
	{
		var internalOrder = domainEvent.InternalOrderEntity;
		var openInterest = await this._transactionService.GetOpenInterestAsync(internalOrder.StrategyId, internalOrder.Symbol, cancellationToken);
		// With no open interest, the running position starts from a flat zero.
		var currentPosition = openInterest.HasValue ? openInterest.Value.Qty : 0;
		// The realtime price is requested only for market orders, and only when the configuration
		// switch is on.
		var useMarketPrice = internalOrder.OrderType == OrderType.Market && ConfigurationHelper.UseRealtimePrice;
		var newTransactions = await _transactionService.CreateFromInternalOrder(internalOrder, currentPosition, useMarketPrice, cancellationToken);

		// New transactions and the order's done status are committed in one database transaction,
		// so a failure stores neither and leaves the order status unchanged.
		await _unitOfWork.BeginTransactionAsync(System.Data.IsolationLevel.ReadCommitted, cancellationToken);
		// 保存新Transactions
		foreach (var newTx in newTransactions)
			_unitOfWork.TransactionRepository.Add(newTx);

		// 更新指令狀態
		_unitOfWork.InternalOrderRepository.Attach(internalOrder);
		// The order is attached before it is changed, so its new status and dealt time are written
		// by the commit below.
		internalOrder
			.SetOrderStatus(OrderStatus.Done)
			.SetDealedDatetime();
		await _unitOfWork.CommitTransactionAsync(cancellationToken);

		// This loop runs only after the commit, so the transactions it archives up to are already
		// stored.
		foreach (var tx in newTransactions)
		{
			// For example, a position of 3 plus a transaction of Qty 3 whose PositionSign is -1
			// gives 0, which triggers archiving through that transaction's Id.
			currentPosition += tx.Qty * tx.Bs.PositionSign;
			if (currentPosition == 0)
				await _transactionService.ArchiveTransactionsAsync(internalOrder.StrategyId, internalOrder.Symbol, tx.Id, cancellationToken);
		}
	}
}
