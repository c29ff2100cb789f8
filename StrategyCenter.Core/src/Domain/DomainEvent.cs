/*
 * Base for domain events; each event is stamped with the UTC time it was constructed.
 */
using SeldeVia.SharedKernel;
using MediatR;

namespace StrategyCenter.Core.Domain;

public abstract record DomainEvent : IDomainEvent
{
    public DateTimeOffset OccurredTime { get; protected set; }

    protected DomainEvent()
    {
        OccurredTime = DateTimeOffset.UtcNow;
    }
}
