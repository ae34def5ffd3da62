/*
 * Typed HTTP client for the back end's api/products routes: paged and filtered list, get by id,
 * create, update and delete.
 */
using System.Net;
using System.Net.Http.Json;
using Commerce.Contracts.DTOs;
using Generic.Contracts.Generics;

namespace ECommerce.Services;

// HTTP client of the commerce back end's products.
public class ProductAPIConsumer(HttpClient http)
{
    /// <summary>
    /// Null filters are omitted. For example, a filter with only IsBundle = false and the default
    /// page builds "?isBundle=False&amp;random=False&amp;page=1&amp;pageSize=10".
    /// </summary>
    public async Task<(List<ProductVM> Items, int Count)> FetchProduct(ProductFilter filter, Pagination pagination)
    {
        var query = ApiQuery.Build(pagination,
            ("name", filter.Name), ("categoryId", filter.CategoryId), ("isBundle", filter.IsBundle),
            ("price", filter.Price), ("discount", filter.Discount), ("random", filter.Random));
        return await ApiQuery.FetchPage<ProductVM>(http, "api/products" + query);
    }

    /// <summary>
    /// Answers null on 404 and throws on any other failure status.
    /// </summary>
    public async Task<ProductVM?> GetProduct(string? id)
    {
        var response = await http.GetAsync($"api/products/{id}");
        if (response.StatusCode == HttpStatusCode.NotFound) return null;
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<ProductVM>();
    }

    public async Task CreateProduct(ProductVM product) =>
        (await http.PostAsJsonAsync("api/products", product)).EnsureSuccessStatusCode();

    /// <summary>
    /// The route uses product.Id, so only an already saved product can be updated.
    /// </summary>
    public async Task UpdateProduct(ProductVM product) =>
        (await http.PutAsJsonAsync($"api/products/{product.Id}", product)).EnsureSuccessStatusCode();

    /// <summary>
    /// Reports failure as false instead of throwing.
    /// </summary>
    public async Task<bool> DeleteProduct(string id) =>
        (await http.DeleteAsync($"api/products/{id}")).IsSuccessStatusCode;
}
