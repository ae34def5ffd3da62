/*
 * Shows the shop's product list, filtered by the category and bundle flag read from the query
 * string. OnParametersSetAsync copies those values into the shared productFilter and triggers a
 * fetch. OnSearchProduct sends the filter and pagination to the product API, then stores the
 * returned items and total count for rendering.
 */
using Blazored.LocalStorage;
using CommerceModule.Components;
using CommerceModule.Components.Pages.Shop.Components;
using Commerce.Contracts.DTOs;
using ECommerce.Services;
using Generic.Contracts.Generics;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using System.Threading.Tasks;

namespace CommerceModule.Components.Pages.Shop;

public partial class Shop
{
    [Inject] private NavigationManager nav { get; set; } = default!;
    [Inject] private CategoryAPIConsumer categoryService { get; set; } = default!;
    [Inject] private ProductAPIConsumer productService { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedRes> Loc { get; set; } = default!;

    public Pagination pagination { get; set; } = new()
    {
        CurrentPage = 1,
        PageSize = 15
    };
    public ProductFilter productFilter { get; set; } = new ProductFilter();
    List<ProductVM> products = new List<ProductVM>();

    [Parameter, SupplyParameterFromQuery]
    public string? CategoryId { get; set; }

    [Parameter, SupplyParameterFromQuery]
    public bool? IsBundle { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        bool changed = false;
        // Text that is not a valid Guid falls to the else branch, so a bad category id clears any
        // category set earlier.
        if (!string.IsNullOrEmpty(CategoryId) && Guid.TryParse(CategoryId, out var categoryGuid))
        {
            productFilter.CategoryId = categoryGuid;
            changed = true;
        }
        else if (productFilter.CategoryId != null)
        {
            productFilter.CategoryId = null;
            changed = true;
        }
        if (IsBundle.HasValue)
        {
            productFilter.IsBundle = IsBundle.Value;
            changed = true;
        }
        else if (productFilter.IsBundle != null)
        {
            productFilter.IsBundle = null;
            changed = true;
        }

        // A fetch happens when a valid category or any IsBundle value is present, or when an old
        // filter was cleared.
        if (changed)
        {
            await OnSearchProduct();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        // A valid category id is skipped here because OnParametersSetAsync fetches with that
        // category already applied.
        if (!Guid.TryParse(CategoryId, out _))
        {
            await OnSearchProduct();
        }
    }

    private async Task OnSearchProduct(int pageNumber = 1)
    {
        // The page is set before the request because the same pagination object is sent to
        // FetchProduct.
        pagination.CurrentPage = pageNumber;
        var result = await productService.FetchProduct(productFilter, pagination);
        products = result.Items;
        pagination.ItemsCount = result.Count;
    }
}
