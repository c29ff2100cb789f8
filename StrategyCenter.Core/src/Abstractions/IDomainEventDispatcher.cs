/*
 * Dispatches the domain events held by one entity or many entities, then clears them.
 */
using SeldeVia.SharedKernel;

namespace StrategyCenter.Core.Abstractions
{
    public interface IDomainEventDispatcher
    {
        Task DispatchAndClearDomainEvents(IEnumerable<IEntity> entities);
        Task DispatchAndClearDomainEvents(IEntity entity);
    }
}
