/*
 * Page request with CurrentPage starting at 1 and a default size of 10. ApiQuery sends the first
 * two; ItemsCount is for holding a total.
 */
namespace Generic.Contracts.Generics;

public class Pagination
{
    public int CurrentPage { get; set; } = 1;
    public int PageSize { get; set; } = 10;
    public int ItemsCount { get; set; }
}
