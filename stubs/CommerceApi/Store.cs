// Stand-in for the commerce back end's data: categories and products held in memory, seeded from seed.json.
// Every answer is computed from this data and the request.
using System.Text.Json;
using Commerce.Contracts.DTOs;

namespace CommerceApi;

public record StoredFile(string ContentType, byte[] Content);

public class Store
{
    public List<CategoryVM> Categories { get; init; } = [];
    public List<ProductVM> Products { get; init; } = [];
    public Dictionary<string, StoredFile> Files { get; } = [];

    // Seed photos name the media route as "{media}/...": mediaUrl is where this server serves it.
    public static Store Load(string seedPath, string mediaUrl) =>
        JsonSerializer.Deserialize<Store>(File.ReadAllText(seedPath).Replace("{media}", mediaUrl))!;

    public (List<ProductVM> Items, int Count) FindProducts(string? name, Guid? categoryId, bool? isBundle,
        double? price, double? discount, bool random, int page, int pageSize)
    {
        var categoryIds = categoryId is Guid id ? SelfAndDescendants(id).ToHashSet() : null;
        var found = Products
            .Where(p => name == null || HasName(p.Translations, name))
            .Where(p => categoryIds == null || p.CategoryId is Guid c && categoryIds.Contains(c))
            .Where(p => isBundle == null || p.IsBundle == isBundle)
            .Where(p => price == null || p.Price <= price)
            .Where(p => discount == null || p.Discount >= discount)
            .ToList();
        return (Page(found, random, page, pageSize).Select(Answer).ToList(), found.Count);
    }

    public ProductVM? GetProduct(Guid id) => Products.FirstOrDefault(p => p.Id == id) is { } p ? Answer(p) : null;

    public (List<CategoryVM> Items, int Count) FindCategories(string? name, bool? isBundle, bool random, int page, int pageSize)
    {
        var found = Categories
            .Where(c => name == null || HasName(c.Translations, name))
            .Where(c => isBundle == null || c.IsBundle == isBundle)
            .ToList();
        return (Page(found, random, page, pageSize).Select(Clone).ToList(), found.Count);
    }

    public List<CategoryVM> Tree() => ChildrenOf(null);

    public CategoryVM? GetCategory(Guid id) => Categories.FirstOrDefault(c => c.Id == id) is { } c ? WithChildren(c) : null;

    public CategoryVM AddCategory(CategoryVM category)
    {
        category.Id = Guid.NewGuid();
        category.ChildCategories = null;
        Categories.Add(category);
        return category;
    }

    public bool UpdateCategory(Guid id, CategoryVM category)
    {
        var index = Categories.FindIndex(c => c.Id == id);
        if (index < 0) return false;
        category.Id = id;
        category.ChildCategories = null;
        Categories[index] = category;
        return true;
    }

    public bool DeleteCategory(Guid id) => Categories.RemoveAll(c => c.Id == id) > 0;

    public ProductVM AddProduct(ProductVM product)
    {
        product.Id = Guid.NewGuid();
        Products.Add(product);
        return product;
    }

    public bool UpdateProduct(Guid id, ProductVM product)
    {
        var index = Products.FindIndex(p => p.Id == id);
        if (index < 0) return false;
        product.Id = id;
        Products[index] = product;
        return true;
    }

    public bool DeleteProduct(Guid id) => Products.RemoveAll(p => p.Id == id) > 0;

    private static bool HasName(List<CategoryTranslationVM>? translations, string name) =>
        translations?.Any(t => t.Info.Name.Contains(name, StringComparison.OrdinalIgnoreCase)) == true;

    private static IEnumerable<T> Page<T>(List<T> items, bool random, int page, int pageSize) =>
        (random ? items.OrderBy(_ => Random.Shared.Next()) : items.AsEnumerable()).Skip((page - 1) * pageSize).Take(pageSize);

    private IEnumerable<Guid> SelfAndDescendants(Guid id) =>
        Categories.Where(c => c.ParentCategoryId == id).SelectMany(c => SelfAndDescendants(c.Id!.Value)).Prepend(id);

    private List<CategoryVM> ChildrenOf(Guid? parentId) =>
        Categories.Where(c => c.ParentCategoryId == parentId).Select(WithChildren).ToList();

    private CategoryVM WithChildren(CategoryVM category)
    {
        var copy = Clone(category);
        copy.ChildCategories = ChildrenOf(category.Id);
        return copy;
    }

    private ProductVM Answer(ProductVM product)
    {
        var copy = Clone(product);
        var category = Categories.FirstOrDefault(c => c.Id == product.CategoryId);
        copy.CategoryName = (category?.Translations?.FirstOrDefault(t => t.Language == "en") ?? category?.Translations?.FirstOrDefault())?.Info.Name;
        copy.ChildProducts = product.ChildProducts?
            .Select(child => Products.FirstOrDefault(p => p.Id == child.Id))
            .OfType<ProductVM>().Select(Answer).ToList();
        return copy;
    }

    private static T Clone<T>(T item) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(item))!;
}
