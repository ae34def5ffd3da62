/*
 * Keeps the shopper's favorite product ids and selected category id in memory, writes each change
 * to browser local storage, and raises OnChange after every load or update so subscribers can
 * re-render. InitializeAsync restores the stored values; until it runs, Favorites is empty and
 * CategoryId is null.
 */
using Blazored.LocalStorage;

namespace CommerceModule.Services;

public class ShopStateService
{
    private readonly ILocalStorageService _localStorage;
    private const string FavoritesKey = "shop_favorites";
    private const string CategoryIdKey = "shop_category_id";

    public event Action? OnChange;

    public List<string> Favorites { get; private set; } = [];
    public Guid? CategoryId { get; private set; }

    public ShopStateService(ILocalStorageService localStorage)
    {
        _localStorage = localStorage;
    }

    public async Task InitializeAsync()
    {
        Favorites = await _localStorage.GetItemAsync<List<string>>(FavoritesKey) ?? [];
        CategoryId = await _localStorage.GetItemAsync<Guid?>(CategoryIdKey);

        NotifyStateChanged();
    }

    /// <summary>
    /// Adds the id if it is absent and removes it if present, so the list never holds duplicates;
    /// the whole list is rewritten to storage before subscribers are notified.
    /// </summary>
    public async Task ToggleFavorite(string productId)
    {
        if (Favorites.Contains(productId))
        {
            Favorites.Remove(productId);
        }
        else
        {
            Favorites.Add(productId);
        }

        await _localStorage.SetItemAsync(FavoritesKey, Favorites);
        NotifyStateChanged();
    }

    public bool IsFavorite(string productId)
    {
        return Favorites.Contains(productId);
    }

    public async Task SetCategoryId(Guid? categoryId)
    {
        CategoryId = categoryId;

        await _localStorage.SetItemAsync(CategoryIdKey, CategoryId);
        NotifyStateChanged();
    }

    private void NotifyStateChanged() => OnChange?.Invoke();
}
