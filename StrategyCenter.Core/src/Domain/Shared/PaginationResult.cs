/*
 * Carries one page of query results with the total item count, total page count, current page
 * number and page size; the constructor copies each argument into a settable property without
 * checking it.
 */
namespace StrategyCenter.Core.Domain.Shared;

public sealed record PaginationResult<T>
{
    public int TotalCount { get; set; }
    public int TotalPages { get; set; }
    public int Page { get; set; }
    public int PageSize { get; set; }
    public IEnumerable<T> Data { get; set; }

    public PaginationResult(
        int totalCount,
        int totalPages,
        int page,
        int pageSize,
        IEnumerable<T> data
    )
    {
        TotalCount = totalCount;
        TotalPages = totalPages;
        Page = page;
        PageSize = pageSize;
        Data = data;
    }
}
