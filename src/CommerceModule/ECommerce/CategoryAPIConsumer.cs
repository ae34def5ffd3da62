/*
 * Typed HTTP client for the back end's api/categories routes: paged and filtered list, full tree,
 * get by id, create, update and delete.
 */
using System.Net.Http.Json;
using Commerce.Contracts.DTOs;
using Generic.Contracts.Generics;

namespace ECommerce.Services;

// HTTP client of the commerce back end's categories.
public class CategoryAPIConsumer(HttpClient http)
{
    /// <summary>
    /// Returns the page's items and the total taken from the X-Total-Count header.
    /// </summary>
    public async Task<(List<CategoryVM> categories, int count)> FetchCategory(CategoryFilter filter, Pagination pagination)
    {
        var query = ApiQuery.Build(pagination, ("name", filter.Name), ("isBundle", filter.IsBundle), ("random", filter.Random));
        return await ApiQuery.FetchPage<CategoryVM>(http, "api/categories" + query);
    }

    public async Task<List<CategoryVM>> FetchCategoryTree() =>
        await http.GetFromJsonAsync<List<CategoryVM>>("api/categories/tree") ?? [];

    /// <summary>
    /// A non-success status throws, but a null body is returned as null despite the non-nullable
    /// type.
    /// </summary>
    public async Task<CategoryVM> GetCategory(string id) =>
        (await http.GetFromJsonAsync<CategoryVM>($"api/categories/{id}"))!;

    /// <summary>
    /// Create and update throw HttpRequestException on any non-success status.
    /// </summary>
    public async Task CreateCategory(CategoryVM category) =>
        (await http.PostAsJsonAsync("api/categories", category)).EnsureSuccessStatusCode();

    /// <summary>
    /// The route uses category.Id, so the model must carry its id.
    /// </summary>
    public async Task UpdateCategory(CategoryVM category) =>
        (await http.PutAsJsonAsync($"api/categories/{category.Id}", category)).EnsureSuccessStatusCode();

    /// <summary>
    /// Reports failure as false instead of throwing.
    /// </summary>
    public async Task<bool> DeleteCategory(string id) =>
        (await http.DeleteAsync($"api/categories/{id}")).IsSuccessStatusCode;
}
