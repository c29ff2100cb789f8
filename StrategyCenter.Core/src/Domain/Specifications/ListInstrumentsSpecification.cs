/*
 * Lists every instrument ordered by Id, with its market hours loaded, as a no-tracking query.
 */
using SeldeVia.SharedKernel.Specifications;

namespace StrategyCenter.Core.Domain.Specifications;

public sealed class ListInstrumentsSpecification : Specification<InstrumentEntity>
{
    public ListInstrumentsSpecification()
    {
        Query
            .Include(i => i.MarketHours)
            .OrderBy(i => i.Id)
            .AsNoTracking();
    }
}
