/*
 * Scheduled check that turns off uploads for strategies placing too many transactions in a short
 * window. It counts transactions per strategy over the last five minutes with raw SQL shaped for
 * PostgreSQL or SQL Server. It keeps the strategies above the threshold, then loads each one,
 * disables its upload flag and commits.
 */
using System.Data.Common;
using Coravel.Invocable;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Common;

namespace StrategyCenter.Core.Domain.Jobs;

public sealed class CheckAbnormalStrategyJob : IInvocable
{
    readonly ILogger<CheckAbnormalStrategyJob> _logger;
    readonly IUnitOfWork _unitOfWork;

    /// <summary>
    /// The comparison is strictly greater: 51 transactions in the window disables a strategy, 50
    /// does not.
    /// </summary>
    private const int TransactionCountThreshold = 50;
    private const int TransactionTimeWindowMinutes = 5;

    public CheckAbnormalStrategyJob(ILogger<CheckAbnormalStrategyJob> _logger, IUnitOfWork _unitOfWork)
    {
        this._logger = _logger;
        this._unitOfWork = _unitOfWork;
    }

    [AllowAnonymous]
    public async Task Invoke()
    {
        // Only the table reference changes by provider: a double-quoted name for PostgreSQL, a
        // bracketed dbo-qualified name otherwise.
        var tableName = _unitOfWork.IsNpgsql ? "\"transaction\"" : "[dbo].[transaction]";
        var sql = $@"
                SELECT ""strategyId"", COUNT(*) AS ""count""
                FROM {tableName}
                WHERE ""datetime"" >= @datetime
                GROUP BY ""strategyId"";
            ";

        // 建立參數
        var parameters = new List<DbParameter>();
        // Window start: a run at 10:05 counts rows whose datetime is at or after 10:00.
        parameters.Add(_unitOfWork.CreateParameter("@datetime", DateTimeWrapper.Now.AddMinutes(-TransactionTimeWindowMinutes)));

        // 查詢
        var abnormalStrategies = (await _unitOfWork.Database
                .SqlQueryRaw<StrategyTransactionCountDto>(sql, [.. parameters])
                .ToListAsync())
            .Where(x => x.Count > TransactionCountThreshold)
            .ToDictionary(x => x.StrategyId, x => x.Count);

        foreach (var item in abnormalStrategies)
        {
            var strategy = await _unitOfWork.StrategyRepository.GetByIdAsync(StrategyId.From(item.Key));
            if (strategy.HasValue)
            {
                strategy.Value.SetEnableUpload(false);
                _unitOfWork.StrategyRepository.Update(strategy.Value);
                // Commits per strategy, so strategies disabled before a later exception stay
                // disabled.
                await _unitOfWork.CommitAsync();

                _logger.LogInformation(
                    "Strategy {StrategyId} has been disabled due to abnormal transaction count: {Count}",
                    strategy.Value.Id, item.Value);
            }
        }
    }

    /// <summary>
    /// One result row; the query's aliases strategyId and count map onto these properties.
    /// </summary>
    private record StrategyTransactionCountDto
    {
        public int StrategyId { get; set; }
        public int Count { get; set; }
    }
}
