/*
 * Sealed partial Coravel invocable that receives a unit of work, a mediator and a logger through
 * its constructor and keeps them in read-only fields for the job's other members to use.
 */
using Coravel.Invocable;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using StrategyCenter.Core.Abstractions;

namespace StrategyCenter.Core.Domain.Jobs;

public sealed partial class ArchivePositionChangeLogsJob : IInvocable
{
    readonly IUnitOfWork _unitOfWork;
    readonly IMediator _mediator;
    readonly ILogger<ArchivePositionChangeLogsJob> _logger;

    public ArchivePositionChangeLogsJob(IUnitOfWork _unitOfWork, IMediator _mediator, ILogger<ArchivePositionChangeLogsJob> _logger)
    {
        this._unitOfWork = _unitOfWork;
        this._mediator = _mediator;
        this._logger = _logger;
    }
}
