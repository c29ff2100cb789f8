namespace StrategyCenter.Core.Domain.Shared;

/// <summary>
/// Which page to read: a missing or non-positive page is the first page, and a missing or
/// non-positive size is the default size.
/// </summary>
public sealed record PaginationQuery
{
    public const int DefaultPageSize = 20;

    public PaginationQuery(int? page, int? pageSize)
    {
        Page = page is > 0 ? page.Value : 1;
        PageSize = pageSize is > 0 ? pageSize.Value : DefaultPageSize;
    }

    public int Page { get; }

    public int PageSize { get; }

    public int SkipCount => (Page - 1) * PageSize;
}
