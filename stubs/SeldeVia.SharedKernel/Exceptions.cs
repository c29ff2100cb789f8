// Stand-in for the maker's shared kernel library (not served by any registry): only the members the project calls.
namespace SeldeVia.SharedKernel.Specifications.Exceptions;

public class SelectorNotFoundException() : Exception("The specification must have a Selector or a SelectorMany.");

public class ConcurrentSelectorsException() : Exception("The specification cannot have both a Selector and a SelectorMany.");
