// Stand-in for the commerce back end, which can't be had here: the REST routes that the program's
// API consumers (ECommerce.Services) call, answered from the in-memory Store, and a media store for uploads.
using Commerce.Contracts.DTOs;
using CommerceApi;

var builder = WebApplication.CreateBuilder(args);
var publicUrl = (builder.Configuration["urls"] ?? "http://localhost:5080").Split(';')[0].TrimEnd('/');
var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"), publicUrl + "/media");
store.Files["placeholder.svg"] = new StoredFile("image/svg+xml", File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "placeholder.svg")));
builder.Services.AddSingleton(store);
var app = builder.Build();

app.MapGet("/api/products", (Store store, HttpResponse response, string? name, Guid? categoryId, bool? isBundle,
    double? price, double? discount, bool? random, int? page, int? pageSize) =>
{
    var (items, count) = store.FindProducts(name, categoryId, isBundle, price, discount, random == true, page ?? 1, pageSize ?? 10);
    response.Headers["X-Total-Count"] = count.ToString();
    return items;
});
app.MapGet("/api/products/{id:guid}", (Store store, Guid id) =>
    store.GetProduct(id) is { } product ? Results.Ok(product) : Results.NotFound());
app.MapPost("/api/products", (Store store, ProductVM product) =>
    Results.Created($"/api/products/{store.AddProduct(product).Id}", product));
app.MapPut("/api/products/{id:guid}", (Store store, Guid id, ProductVM product) =>
    store.UpdateProduct(id, product) ? Results.Ok(product) : Results.NotFound());
app.MapDelete("/api/products/{id:guid}", (Store store, Guid id) =>
    store.DeleteProduct(id) ? Results.Ok(true) : Results.NotFound(false));

app.MapGet("/api/categories", (Store store, HttpResponse response, string? name, bool? isBundle, bool? random, int? page, int? pageSize) =>
{
    var (items, count) = store.FindCategories(name, isBundle, random == true, page ?? 1, pageSize ?? 10);
    response.Headers["X-Total-Count"] = count.ToString();
    return items;
});
app.MapGet("/api/categories/tree", (Store store) => store.Tree());
app.MapGet("/api/categories/{id:guid}", (Store store, Guid id) =>
    store.GetCategory(id) is { } category ? Results.Ok(category) : Results.NotFound());
app.MapPost("/api/categories", (Store store, CategoryVM category) =>
    Results.Created($"/api/categories/{store.AddCategory(category).Id}", category));
app.MapPut("/api/categories/{id:guid}", (Store store, Guid id, CategoryVM category) =>
    store.UpdateCategory(id, category) ? Results.Ok(category) : Results.NotFound());
app.MapDelete("/api/categories/{id:guid}", (Store store, Guid id) =>
    store.DeleteCategory(id) ? Results.Ok(true) : Results.NotFound(false));

app.MapPost("/api/media", async (Store store, HttpRequest request, IFormFile file) =>
{
    using var buffer = new MemoryStream();
    await file.CopyToAsync(buffer);
    var name = Guid.NewGuid() + Path.GetExtension(file.FileName);
    store.Files[name] = new StoredFile(file.ContentType, buffer.ToArray());
    return Results.Text($"{request.Scheme}://{request.Host}/media/{name}");
}).DisableAntiforgery();
app.MapGet("/media/{name}", (Store store, string name) =>
    store.Files.TryGetValue(name, out var file) ? Results.File(file.Content, file.ContentType) : Results.NotFound());

app.Run();
