using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Domain.Entities.EventLogs.Event;

namespace StrategyCenter.Core.Domain.Jobs;

public sealed partial class ArchivePositionChangeLogsJob
{
    /// <summary>
    /// Archives every unarchived position change log that a later log of the same strategy and
    /// symbol has superseded, so only the newest log of each keeps the current position.
    /// </summary>
    [AllowAnonymous]
    public async Task Invoke()
    {
        var logs = _unitOfWork.PositionChangeLogRepository.GetQueryable();
        var archived = await _unitOfWork.PositionChangeLogRepository.BulkUpdateAsync(
            p => p.Archived == false
                 && logs.Any(newer => newer.StrategyId == p.StrategyId && newer.Symbol == p.Symbol && newer.Datetime > p.Datetime),
            s => s.SetProperty(p => p.Archived, true));

        _logger.LogInformation("Archived {Count} position change logs", archived);

        var log = EventLogEntity.Create(
            UserAccount.Administrator,
            IpAddress.Localhost,
            EventLevel.Info,
            EventName.ArchivedPositionChangeLog,
            RequestId.New(),
            GetType().Name,
            description: $"已封存 {archived} 筆部位變動紀錄");
        await _mediator.Publish(new CreateLogEvent(log));
    }
}
