/*
 * Imports a strategy's first batch of internal orders and builds everything derived from them.
 * After the account and strategy permission checks, it refuses any strategy that already has
 * orders, stores the orders, and derives transactions symbol by symbol. Those transactions are
 * tagged with round-trip group ids that keep counting across symbols and are inserted in chunks.
 * It then seeds position change logs from the resulting positions and upserts the daily PnL
 * portfolio and the performance overview, in that order, all keyed by the same strategy id.
 */
using SeldeVia.SharedKernel;
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.Domain.Services.Interfaces;

namespace StrategyCenter.Core.UseCases.Transactions.Import;

internal sealed class ImportTransactionsCommandCommandHandler(
    IUnitOfWork _unitOfWork,
    IStrategyService _strategyService,
    ITransactionService _transactionService,
    IPortfolioService _portfolioService,
    IPerformanceOverviewService _performanceOverviewService
)
    : ICommandHandler<ImportTransactionsCommand, Result<bool>>
{
    private const int BatchSize = 500;
    
    [AllowAnonymous]
    public async Task<Result<bool>> Handle(ImportTransactionsCommand command, CancellationToken cancellationToken)
    {
        var strategyId = StrategyId.From(command.StrategyId);

        var account = UserAccount.From(command.Account);

        if (account.HasError)
        {
            // Only the first account error is returned, even when parsing produced several.
            return account.Errors.First()
                .ToResult<bool>();
        }

        var strategy = await _strategyService.VerifyPermissionAndGetAsync(strategyId,
            account.Value,
            command.HasWritePermission, cancellationToken
        );

        // Any null result from the service is reported as not found, whatever its cause.
        if (strategy.IsNull)
        {
            return DomainErrors.Strategy.NotFoundStrategy(strategyId)
                .ToResult<bool>();
        }

        // 確保初次 Import
        var isExists = await _unitOfWork.InternalOrderRepository.AnyAsync(o => o.StrategyId == strategyId,
            cancellationToken
        );
        // A second import for the same strategy stops here, before anything is written.
        if (isExists)
        {
            return DomainErrors.Order.RecordAlreadyExists(
                    strategyId)
                .ToResult<bool>();
        }

        // The orders are stored before transactions are derived from them, as a restore does, so a
        // later import finds them and is refused.
        await _unitOfWork.InternalOrderRepository.BulkInsert(command.InternalOrders);

        // Each symbol's orders are sorted by creation time, so the transactions built from them
        // reach the round-trip grouping in time order.
        var grouped = command.InternalOrders
            .GroupBy(x => x.Symbol)
            .ToDictionary(
                g => g.Key,
                g => g.OrderBy(x => x.CreatedDatetime)
                    .ToList()
            );

        var allTrans = new List<TransactionEntity>();
        var currentGroupId = 1; // 這個變數會在跨商品間保持連續性，確保全局唯一
        var onlineDatetime = command.OnlineDatetime;

        foreach (var internalOrders in grouped.Values)
        {
            // 1. 取得該商品的原始成交明細
            var rawTransactions = await _transactionService.CreateFromSimulatedInternalOrders(
                internalOrders, onlineDatetime, cancellationToken);
    
            // 2. 執行分組並更新全域計數器
            var (batch, nextId) = GroupTransactions(
                transactions: rawTransactions, 
                currentGroupId: currentGroupId);

            // 3. 更新計數器，確保下一個商品會接續使用新的 ID
            currentGroupId = nextId;

            // 4. 將這批資料加入總清單
            allTrans.AddRange(batch);
        }

        // Ceiling division: for example, 1201 transactions give (1201 + 499) / 500 = 3 chunks of
        // 500, 500 and 201, and an empty list gives 0 chunks.
        var totalPages = (allTrans.Count + BatchSize - 1) / BatchSize;

        for (int i = 0; i < totalPages; i++)
        {
            // 在迴圈內進行 Skip 與 Take
            var chunk = allTrans.Skip(i * BatchSize)
                .Take(BatchSize)
                .ToList();

            await _unitOfWork.TransactionRepository.BulkInsert(chunk);
        }
        
        // 利用 Position Reports 紀錄最初的倉位
        var positionDetails =
            await _transactionService.ListPositionDetails(strategyId, cancellationToken);

        // Each open position becomes a log entry moving from 0 to its quantity at its average
        // price. The commit happens only inside this branch.
        if (positionDetails.Count > 0)
        {
            // 建立歷史部位變更記錄
            var logs = positionDetails.Select(p =>
                PositionChangeLogEntity.Create(
                    PositionChangeLogId.Default(),
                    strategyId,
                    p.Symbol,
                    Position.From(0),
                    Position.From(p.Qty),
                    p.AveragePrice,
                    false
                )
            );

            _unitOfWork.PositionChangeLogRepository.AddRange(logs);
            await _unitOfWork.CommitAsync(cancellationToken);
        }

        var portfolio =
            await _portfolioService.CalculateDailyPnlAsync(strategyId, cancellationToken: cancellationToken);

        await _unitOfWork.PortfolioRepository.UpsertRange(portfolio);

        var report =
            await _performanceOverviewService.GenerateOverviewAsync(strategy.Value, cancellationToken: cancellationToken);

        await _unitOfWork.PerformanceOverviewRepository.UpsertRange(report);

        // Every failure path returns earlier, so reaching this point always means success.
        return Result<bool>.With(true);
    }

    /// <summary>
    /// Tags each closed round trip with one shared group id and returns the next unused id.
    /// Example, starting at 5: buy 2 (+2), sell 1 (+1), sell 1 (0) all get 5, and the counter moves
    /// to 6. A fill that flips the position through zero, such as +2 then sell 3, never reaches
    /// exactly 0, so its group stays open.
    /// </summary>
    private static (List<TransactionEntity> Processed, int UpdatedGroupId) GroupTransactions(
        List<TransactionEntity> transactions, 
        int currentGroupId)
    {
        int openPosition = 0;
        List<TransactionEntity> currentBatch = new();
        List<TransactionEntity> updatedTrans = new();

        foreach (var trans in transactions)
        {
            // 1. 根據多空方向修正持倉淨值 (Buy 為正, Sell 為負)
            int roundTripEffect = trans.Qty * trans.Bs.PositionSign;
            openPosition += roundTripEffect;

            currentBatch.Add(trans);

            // 2. 核心邏輯：當淨持倉歸零，代表一個完整 Round Trip 結束
            if (openPosition == 0)
            {
                // 為這一組成交 (包含開倉與平倉) 蓋上同一個 ID
                updatedTrans.AddRange(currentBatch.Select(x => x.SetArchivedGroupId(currentGroupId)));
                
                currentBatch.Clear();
                
                // 3. 計數器自增，準備給下一個組合使用
                currentGroupId++; 
            }
        }

        // 4. 處理剩餘的資料 (進行中的倉位)
        updatedTrans.AddRange(currentBatch);

        return (updatedTrans, currentGroupId);
    }
}
