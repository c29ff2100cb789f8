/*
 * Looks up instrument records by symbol root through the unit of work's repository and caches
 * found records under "Instrument: " plus the root value. Symbol-based lookups reduce a symbol to
 * its root, so all contracts sharing a root resolve to one record. The tax and commission methods
 * read the big point value and per-contract commission from that record. ClearCache drops the
 * entry, so the next cached lookup goes back to the repository.
 */
using SeldeVia.SharedKernel.Monads;
using Microsoft.AspNetCore.Authorization;
using StrategyCenter.Core.Abstractions;
using StrategyCenter.Core.Domain.Enumerations;
using StrategyCenter.Core.Domain.Services.Interfaces;
using StrategyCenter.Core.Domain.Shared;
using StrategyCenter.Core.Domain.Specifications;

namespace StrategyCenter.Core.Domain.Services.Implementations;

public sealed class InstrumentService : IInstrumentService
{
    private readonly IUnitOfWork _unitOfWork;
    private readonly ICacheService _cacheService;

    public InstrumentService(IUnitOfWork _unitOfWork, ICacheService _cacheService)
    {
        this._unitOfWork = _unitOfWork;
        this._cacheService = _cacheService;
    }

    [AllowAnonymous]
    public async Task<Maybe<InstrumentEntity>> GetBySymbolRootAsync(SymbolRoot symbolRoot, bool useCache = true, CancellationToken cancellationToken = default)
    {
        // The key must match the one built in ClearCache, or removal would miss the entry.
        var cacheKey = "Instrument: " + symbolRoot.Value;
        if (useCache)
        {
            var instrumentCache = _cacheService.GetValue<InstrumentEntity>(cacheKey);
            if (instrumentCache is not null)
            {
                return instrumentCache.ToMaybe();
            }
        }

        var specification = new GetInstrumentSpecification(symbolRoot);
        // Runs on a cache miss or when caching is bypassed; a missing instrument is never cached,
        // so later lookups for it query the repository again.
        var instrument = await _unitOfWork.InstrumentRepository.FirstOrDefaultAsync(specification, cancellationToken);
        if (instrument.HasValue)
        {
            // With useCache false the fresh result is not written back, and any cached entry is
            // left as it was.
            if (useCache)
            {
                _cacheService.SetValue(cacheKey, instrument.Value);
            }
        }
        return instrument;
    }

    [AllowAnonymous]
    public async Task<Maybe<InstrumentEntity>> GetBySymbolAsync(Symbol symbol, bool useCache = true, CancellationToken cancellationToken = default)
    {
        return await GetBySymbolRootAsync(symbol.Root, useCache, cancellationToken);
    }

    [AllowAnonymous]
    public async Task<Dictionary<SymbolRoot, InstrumentEntity>> GetBySymbolsAsync(IEnumerable<Symbol> symbols, bool useCache = true, CancellationToken cancellationToken = default)
    {
        var instruments = new Dictionary<SymbolRoot, InstrumentEntity>();

        foreach (var symbol in symbols)
        {
            var instrument = await GetBySymbolAsync(symbol, useCache, cancellationToken);
            // Symbols sharing a root map to one entry keyed by the instrument's Id, so the first
            // found is kept and symbols without an instrument are left out.
            if (instrument.HasValue && !instruments.ContainsKey(instrument.Value.Id))
            {
                instruments[instrument.Value.Id] = instrument.Value;
            }
        }
        return instruments;
    }

    [AllowAnonymous]
    public async Task<decimal> GetBigPointValueAsync(Symbol symbol, CancellationToken cancellationToken = default)
    {
        var instrument = await GetBySymbolAsync(symbol, true, cancellationToken);
        // Falls back to 1 when no instrument exists, so tax is computed from the raw price.
        return instrument.HasValue ? instrument.Value.BigPointValue : 1;
    }

    [AllowAnonymous]
    public async Task<Tax> GetTradingTaxAsync(Symbol symbol, decimal price, int qty, OrderBs bs, decimal settlementPrice = 0 /* For CombinationOption only */, CancellationToken cancellationToken = default)
    {
        decimal tax = 0;
        var bigPointValue = await GetBigPointValueAsync(symbol, cancellationToken);
        var productType = ProductType.FromSymbol(symbol);
        if (productType == ProductType.Stock)
        {
            // 股票只有賣出時需要繳交交易稅
            if (bs == OrderBs.Sell)
            {
                // Rounded per unit before multiplying by qty, e.g. price 50, big point value 1000:
                // 50*1000*0.003 = 150 per unit, times qty 2 gives 300.
                tax = decimal.Round(price * bigPointValue * .003m) * qty;
            }
        }
        else if (productType == ProductType.Options)
        {
            tax = decimal.Round(price * bigPointValue * .001m) * qty;
        }
        else if (productType == ProductType.CombinationOptions)
        {
            // Without a settlement price the option rate is applied and doubled; otherwise the
            // 0.00002 rate is applied to the settlement price instead of the trade price.
            if (settlementPrice == 0)
            {
                tax = decimal.Round(price * bigPointValue * .001m) * qty * 2;
            }
            else
            {
                tax = decimal.Round(settlementPrice * bigPointValue * .00002m) * qty;
            }
        }

        // Product types other than the three above pay no tax.
        return Tax.From(decimal.Round(tax)).Value;
    }

    [AllowAnonymous]
    public async Task<Commission> GetCommissionAsync(Symbol symbol, decimal price, int qty, CancellationToken cancellationToken = default)
    {
        if (price == 0)
        {
            return Commission.From(0m).Value;
        }

        var instrumentMaybe = await GetBySymbolAsync(symbol, true, cancellationToken);
        if (instrumentMaybe.IsNull)
        {
            return Commission.From(0m).Value;
        }

        var instrument = instrumentMaybe.Value;

        // Stock is charged by value, e.g. price 100, big point value 1000, qty 3:
        // 100*1000*0.0004275*3 = 128.25, rounded to 128; other instruments pay a fixed commission
        // per contract.
        if (instrument.Id == SymbolRoot.Stock)
        {
            return Commission.From(decimal.Round(price * instrument.BigPointValue * 0.0004275m * qty)).Value;
        }
        else
        {
            return Commission.From(decimal.Round(instrument.Commission.Value * qty)).Value;
        }
    }

    [AllowAnonymous]
    public void ClearCache(SymbolRoot symbolRoot)
    {
        var cacheKey = "Instrument: " + symbolRoot.Value;
        _cacheService.RemoveKey(cacheKey);
    }
}
