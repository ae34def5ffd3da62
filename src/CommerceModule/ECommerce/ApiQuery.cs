using System.Net.Http.Json;
using Generic.Contracts.Generics;

namespace ECommerce.Services;

// The list routes take the filter and the page in the query; they answer the page's items and the total in X-Total-Count.
internal static class ApiQuery
{
    public static string Build(Pagination pagination, params (string Name, object? Value)[] filter)
    {
        var parts = filter.Where(p => p.Value is not (null or ""))
            .Select(p => $"{p.Name}={Uri.EscapeDataString(Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture)!)}")
            .Append($"page={pagination.CurrentPage}").Append($"pageSize={pagination.PageSize}");
        return "?" + string.Join("&", parts);
    }

    public static async Task<(List<T>, int)> FetchPage<T>(HttpClient http, string uri)
    {
        var response = await http.GetAsync(uri);
        response.EnsureSuccessStatusCode();
        var items = await response.Content.ReadFromJsonAsync<List<T>>() ?? [];
        return (items, int.Parse(response.Headers.GetValues("X-Total-Count").First()));
    }
}
