/*
 * Scheduled cleanup that deletes old event log rows with raw SQL. Debug-level entries are kept for
 * a shorter period than other entries. Both deletions build the same statement, with an optional
 * level filter.
 */
using System.Data.Common;
using Coravel.Invocable;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Common;
using StrategyCenter.Core.Domain.Entities.EventLogs;
using StrategyCenter.Core.Domain.Entities.EventLogs.Event;

namespace StrategyCenter.Core.Domain.Jobs;

public sealed class CleanEventLogsJob : IInvocable
{
    readonly IUnitOfWork _unitOfWork;

    public CleanEventLogsJob(IUnitOfWork _unitOfWork)
    {
        this._unitOfWork = _unitOfWork;
    }

    [AllowAnonymous]
    public async Task Invoke()
    {
        await DeleteOldEventLogsAsync(10, EventLevel.Debug.ToString()); // 刪除超過 10 天的訊息為 Debug 事件紀錄
        await DeleteOldEventLogsAsync(90); // 刪除超過 90 天的事件紀錄
    }

    /// <summary>
    /// With daysAgo 10 and eventLevel "Debug", this removes rows dated at or before now minus ten
    /// days whose level is Debug; with no level, it removes every row at or before the cutoff.
    /// </summary>
    private async Task DeleteOldEventLogsAsync(int daysAgo, string? eventLevel = null)
    {
        var tableName = _unitOfWork.IsNpgsql ? "\"eventLog\"" : "[dbo].[eventLog]";
        var sql = $@"
                    DELETE FROM {tableName}
                    WHERE ""datetime"" <= @datetime{(eventLevel is not null ? " AND \"eventLevel\" = @eventLevel;" : ";")}";

        // 參數
        List<DbParameter> parameters =
        [
            _unitOfWork.CreateParameter("@datetime", DateTimeWrapper.Now.AddDays(-daysAgo))
        ];
        if (eventLevel is not null)
            parameters.Add(_unitOfWork.CreateParameter("@eventLevel", eventLevel));

        // Runs directly against the database rather than through tracked entities, so no commit
        // call follows.
        await _unitOfWork.Database.ExecuteSqlRawAsync(sql, [.. parameters]);
    }
}
