/*
 * Saves the event log entity carried by a CreateLogEvent by adding it to the unit of work's event
 * log repository and then committing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Entities.EventLogs.Event;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.EventLogs.Create;

/// <summary>
/// Handler for creating log events.
/// </summary>
internal sealed class CreateLogEventHandler(
    IUnitOfWork _unitOfWork)
    : IDomainEventHandler<CreateLogEvent>
{
    [AllowAnonymous]
    public async Task Handle(CreateLogEvent domainEvent, CancellationToken cancellationToken)
    {
        var eventLogEntry = domainEvent.EventLogEntity;

        // Save the event log entity to the repository
        _unitOfWork.EventLogRepository.Add(eventLogEntry);
        // The commit follows Add, so the entry is saved through the unit of work, and
        // cancellationToken is passed to the commit.
        await _unitOfWork.CommitAsync(cancellationToken);
    }
}
