/*
 * Selects the instrument whose Id equals the given symbol root and loads its market hours along
 * with it.
 */
using StrategyCenter.Core.Domain.Shared;
using SeldeVia.SharedKernel.Specifications;

namespace StrategyCenter.Core.Domain.Specifications;

public sealed class GetInstrumentSpecification : Specification<InstrumentEntity>
{
    public GetInstrumentSpecification(SymbolRoot symbolRoot)
    {
        Query
            .Where(i => i.Id == symbolRoot)
            .Include(i => i.MarketHours );
    }
}
