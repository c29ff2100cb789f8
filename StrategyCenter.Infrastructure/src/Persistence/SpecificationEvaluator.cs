using SeldeVia.SharedKernel.Specifications;
using SeldeVia.SharedKernel.Specifications.Evaluators;
using SeldeVia.SharedKernel.Specifications.Exceptions;

namespace StrategyCenter.Infrastructure.Persistence;

/// <summary>
/// Evaluates a given specification and returns an IQueryable
/// </summary>
public class SpecificationEvaluator : ISpecificationEvaluator
{
    /// <summary>
    /// A list of all the registered <see cref="IEvaluator"/>
    /// </summary>
    protected List<IEvaluator> Evaluators { get; } = new();

    /// <summary>
    /// Constructor that initializes all the properties of SpecificationEvaluator
    /// </summary>
    public SpecificationEvaluator() =>
        Evaluators.AddRange(new IEvaluator[]
        {
            WhereEvaluator.Instance,
            IncludeEvaluator.Default,
            OrderEvaluator.Instance,
            PaginationEvaluator.Instance,
            AsNoTrackingEvaluator.Instance,
            AsNoTrackingWithIdentityResolutionEvaluator.Instance,
            AsTrackingEvaluator.Instance,
            IgnoreQueryFiltersEvaluator.Instance,
            AsSplitQueryEvaluator.Instance
        });

    /// <summary>
    /// Constructor that initializes all the instance properties of SpecificationEvaluator
    /// to a given value
    /// </summary>
    /// <param name="evaluators">An IEnumerable of Evaluators</param>
    public SpecificationEvaluator(IEnumerable<IEvaluator> evaluators) =>
        Evaluators.AddRange(evaluators);

    /// <summary>
    /// A static property that can be used directly if default <see cref="IEvaluator"/>s are to be chained
    /// </summary>
    public static SpecificationEvaluator Default { get; } = new();

    /// <summary>
    /// Gets an expression to filter Entity and transform it to the result entity
    /// </summary>
    /// <param name="inputQuery">An IQueryable of Entity</param>
    /// <param name="specification">A Specification used to filter and convert Entity</param>
    /// <returns>An IQueryable of the converted result.</returns>
    public virtual IQueryable<TResult> GetQuery<T, TResult>(IQueryable<T> inputQuery, ISpecification<T, TResult> specification)
        where T : class
    {
        // Both selector checks run before any evaluator, so a malformed projection fails before
        // the query is touched.
        ArgumentNullException.ThrowIfNull(specification, nameof(specification));

        if (specification.Selector == null && specification.SelectorMany == null)
        {
            throw new SelectorNotFoundException();
        }

        if (specification.Selector != null && specification.SelectorMany != null)
        {
            // A specification must either have Selector or SelectorMany but not both.
            throw new ConcurrentSelectorsException();
        }

        // Every registered evaluator runs here, not only the criteria ones, so filtering,
        // includes, ordering and paging all precede the projection.
        inputQuery = GetQuery(inputQuery, specification, false);
        // Exactly one selector is non-null at this point; SelectorMany flattens each entity into
        // many results.
        return specification.Selector == null
            ? inputQuery.SelectMany(specification.SelectorMany!)
            : inputQuery.Select(specification.Selector);
    }

    /// <summary>
    /// Gets an expression to filter Entity
    /// </summary>
    /// <param name="inputQuery">An IQueryable of Entity</param>
    /// <param name="specification">A Specification used to filter the entity</param>
    /// <param name="evaluateCriteriaOnly">A bool which specifies whether to consider only filter or 
    /// all the properties of the Specification</param>
    /// <returns>An IQueryable of the Entity</returns>
    public virtual IQueryable<T> GetQuery<T>(IQueryable<T> inputQuery, ISpecification<T> specification, bool evaluateCriteriaOnly = false)
        where T : class
    {
        ArgumentNullException.ThrowIfNull(specification, nameof(specification));
        // When only criteria are wanted, ordering, paging and tracking evaluators are skipped;
        // this suits counting or existence checks.
        var evaluators = !evaluateCriteriaOnly
             ? Evaluators
             : Evaluators.Where(evaluator => evaluator.IsCriteriaEvaluator);

        // Evaluators apply in list order, so in the default list Where comes before ordering,
        // which comes before pagination. Reordering would page before filtering and return wrong
        // rows.
        foreach (var evaluator in evaluators)
        {
            inputQuery = evaluator.GetQuery(inputQuery, specification);
        }

        return inputQuery;
    }
}
