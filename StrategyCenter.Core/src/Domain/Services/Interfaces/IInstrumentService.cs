/*
 * Declares instrument lookups by symbol root, by symbol or by a set of symbols. It also provides
 * per-symbol big point value, trading tax and commission, plus a cache reset for one root.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain.Enumerations;

namespace StrategyCenter.Core.Domain.Services.Interfaces;

public interface IInstrumentService
{
    /// <summary>
    /// Lookups return Maybe, so an absent instrument is a value, not a null; useCache defaults to
    /// true.
    /// </summary>
    Task<Maybe<InstrumentEntity>> GetBySymbolRootAsync(SymbolRoot symbolRoot, bool useCache = true, CancellationToken cancellationToken = default);
    Task<Maybe<InstrumentEntity>> GetBySymbolAsync(Shared.Symbol symbol, bool useCache = true, CancellationToken cancellationToken = default);
    /// <summary>
    /// Keys are SymbolRoot, so several symbols sharing one root collapse into a single entry.
    /// </summary>
    Task<Dictionary<SymbolRoot, InstrumentEntity>> GetBySymbolsAsync(IEnumerable<Shared.Symbol> symbols, bool useCache = true, CancellationToken cancellationToken = default);
    Task<decimal> GetBigPointValueAsync(Shared.Symbol symbol, CancellationToken cancellationToken = default);
    Task<Tax> GetTradingTaxAsync(Shared.Symbol symbol, decimal price, int qty, OrderBs bs, decimal settlementPrice = 0, CancellationToken cancellationToken = default);
    Task<Commission> GetCommissionAsync(Shared.Symbol symbol, decimal price, int qty, CancellationToken cancellationToken = default);
    void ClearCache(SymbolRoot symbolRoot);
}
