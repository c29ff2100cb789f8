/*
 * Parameterless query whose handler returns instruments as a result-wrapped list.
 */
using SeldeVia.SharedKernel.Monads;
using StrategyCenter.Core.Domain;
using StrategyCenter.Core.UseCases.Common;

namespace StrategyCenter.Core.UseCases.Instruments.List;

public sealed record ListInstrumentsQuery : IQuery<Result<List<InstrumentEntity>>>;
