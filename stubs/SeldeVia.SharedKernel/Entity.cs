// Stand-in for the maker's shared kernel library (not served by any registry): only the members the project calls.
using MediatR;

namespace SeldeVia.SharedKernel;

public interface IDomainEvent : INotification
{
}

public interface IEntity
{
    IReadOnlyCollection<IDomainEvent> GetDomainEvents();

    void ClearDomainEvents();
}

/// <summary>
/// Base of the entities: an id and the domain events raised since the last dispatch.
/// </summary>
public abstract class Entity<TId> : IEntity
    where TId : notnull
{
    private readonly List<IDomainEvent> _domainEvents = new();

    protected Entity(TId id) => Id = id;

    public TId Id { get; protected set; }

    public IReadOnlyCollection<IDomainEvent> GetDomainEvents() => _domainEvents.ToArray();

    public void ClearDomainEvents() => _domainEvents.Clear();

    protected void RegisterDomainEvent(IDomainEvent domainEvent) => _domainEvents.Add(domainEvent);
}
