/*
 * Admin page that lists products in a table one page at a time, with a name search, a Clear button
 * and per-row delete. Every data change goes through LoadProducts, which queries
 * ProductAPIConsumer with the shared productFilter and pagination fields and replaces the products
 * list, while _loading switches the table body to a spinner. The search box writes
 * productFilter.Name on each input. Enter, the search icon and Clear all reset to page 1 before
 * reloading, and PaginationComp reports page numbers through HandlePageChange. Deleting asks the
 * browser for confirmation, calls the API, and reloads the current page on success.
 */
using Commerce.Contracts.DTOs;
using ECommerce.Services;
using Generic.Contracts.Generics;
using LayoutLib.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using CommerceModule.Extensions;
using Common.Common;
using Common.Services;

namespace CommerceModule.Components.Pages.Product;

/// <summary>
/// The page is reachable at /admin/products and is rendered inside AdminLayout.
/// </summary>
[Layout(typeof(AdminLayout))]
[Route("/admin/products")]
public class ViewProducts : ComponentBase
{
    private const string EmptyImageSvg = "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-6 w-6\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M4 16l4.586-4.586a2 2 0 012.828 0L16 16m-2-2l1.586-1.586a2 2 0 012.828 0L20 14m-6-6h.01M6 20h12a2 2 0 002-2V6a2 2 0 00-2-2H6a2 2 0 00-2 2v12a2 2 0 002 2z\"></path></svg>";
    private const string SearchSvg = "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-5 w-5 opacity-50\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M21 21l-6-6m2-5a7 7 0 11-14 0 7 7 0 0114 0z\"></path></svg>";

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private IToastService ToastService { get; set; } = null!;
    [Inject]
    private IStringLocalizer<SharedRes> Loc { get; set; } = null!;
    /// <summary>
    /// Holds the search criteria; this page edits only Name, and ClearFilters swaps in a new
    /// instance rather than clearing fields.
    /// </summary>
    private ProductFilter productFilter = new();
    /// <summary>
    /// Starts on page 1 with 10 rows per page; the handlers change CurrentPage and LoadProducts
    /// writes ItemsCount, so this object carries paging state between loads.
    /// </summary>
    private Pagination pagination = new()
    {
        PageSize = 10,
        CurrentPage = 1,
    };
    [Inject]
    private ProductAPIConsumer productAPIConsumer { get; set; } = null!;

    /// <summary>
    /// True only while LoadProducts awaits the API; the table body checks it before anything else,
    /// so the spinner replaces both the empty message and any existing rows.
    /// </summary>
    private bool _loading = false;
    private List<ProductVM> products = [];

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex flex-col h-full w-full gap-5 p-6");
        builder.AddMarkupContent(2, "<div class=\"flex flex-row justify-between items-center\"><h1 class=\"text-2xl font-bold\">Manage Products</h1>\n        <a class=\"btn btn-primary\" href=\"/manage-product\">Add Product</a></div>\n\n    ");

        // Filter bar
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "bg-base-200 p-4 rounded-lg");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "flex flex-col sm:flex-row gap-4 items-end");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "form-control w-full max-w-xs");
        builder.AddMarkupContent(9, "<label class=\"label\"><span class=\"label-text\">Search Products</span></label>\n                ");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "relative");
        builder.OpenElement(12, "input");
        builder.AddAttribute(13, "type", "text");
        builder.AddAttribute(14, "placeholder", "Search by name...");
        builder.AddAttribute(15, "class", "input input-bordered w-full pr-10");
        // Pressing Enter in the box triggers a search through HandleKeyUp; other keys are ignored
        // there.
        builder.AddAttribute(16, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyUp));
        // The formatted value and the oninput binder form a two-way binding that stores every
        // keystroke in productFilter.Name, and SetUpdatesAttributeName marks value as updated by
        // that event; because input fires before keyup, Name already holds the full text when
        // Enter is handled.
        builder.AddAttribute(17, "value", BindConverter.FormatValue(productFilter.Name));
        builder.AddAttribute(18, "oninput", EventCallback.Factory.CreateBinder(this, value => productFilter.Name = value, productFilter.Name));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.AddMarkupContent(19, "\n                    ");
        builder.OpenElement(20, "button");
        builder.AddAttribute(21, "type", "button");
        builder.AddAttribute(22, "class", "absolute right-0 top-0 h-full px-3 flex items-center justify-center");
        // The search icon behaves like Enter: it goes to page 1 and reloads with the current
        // filter.
        builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandlePageChange(1)));
        builder.AddMarkupContent(24, SearchSvg);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(25, "\n\n            ");
        builder.OpenElement(26, "button");
        builder.AddAttribute(27, "class", "btn btn-ghost");
        // Clear replaces the filter object, which also empties the search box on the next render
        // because the box's value is read from productFilter.Name.
        builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilters));
        builder.AddContent(29, "Clear");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(30, "\n\n    ");

        // Product table
        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "overflow-x-auto bg-base-100 rounded-lg shadow");
        builder.OpenElement(33, "table");
        builder.AddAttribute(34, "class", "table w-full");
        builder.AddMarkupContent(35, "<thead><tr><th class=\"w-16\">Pic</th>\n                    <th>Name</th>\n                    <th>Price</th>\n                    <th class=\"hidden md:table-cell\">Description</th>\n                    <th class=\"text-right\">Actions</th></tr></thead>\n            ");
        builder.OpenElement(36, "tbody");
        // The loading check comes first and the null-or-empty check second, so rows are rendered
        // only once a load has finished with items.
        if (_loading)
        {
            builder.AddMarkupContent(37, "<tr><td colspan=\"5\" class=\"text-center py-10\"><span class=\"loading loading-spinner loading-lg text-primary\"></span></td></tr>");
        }
        else if (products == null || !products.Any())
        {
            builder.AddMarkupContent(38, "<tr><td colspan=\"5\" class=\"text-center py-10 opacity-50\">No products found.</td></tr>");
        }
        else
        {
            foreach (var product in products)
            {
                builder.OpenElement(39, "tr");
                builder.AddAttribute(40, "class", "hover");

                builder.OpenElement(41, "td");
                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "class", "avatar");
                builder.OpenElement(44, "div");
                builder.AddAttribute(45, "class", "mask mask-squircle w-12 h-12 bg-base-200");
                // Only the first photo is used; a null or empty list falls back to the placeholder
                // icon.
                if (product.Photos != null && product.Photos.Any())
                {
                    builder.OpenElement(46, "img");
                    builder.AddAttribute(47, "src", product.Photos.First());
                    builder.AddAttribute(48, "alt", "Product image");
                    builder.AddAttribute(49, "class", "object-fill h-full w-full");
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(50, "<div class=\"flex items-center justify-center h-full w-full opacity-30\">" + EmptyImageSvg + "</div>");
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(51, "\n                            ");

                builder.OpenElement(52, "td");
                builder.AddAttribute(53, "class", "font-medium text-primary");
                builder.AddContent(54, product.Translations.GetName());
                builder.CloseElement();
                builder.AddMarkupContent(55, "\n                            ");

                builder.OpenElement(56, "td");
                // Price is nullable: null gives an empty cell, otherwise the C format shows it as
                // currency of the current culture, for example 12.5 becomes $12.50 under en-US.
                builder.AddContent(57, product.Price?.ToString("C"));
                builder.CloseElement();
                builder.AddMarkupContent(58, "\n                            ");

                builder.OpenElement(59, "td");
                builder.AddAttribute(60, "class", "hidden md:table-cell max-w-xs truncate");
                builder.AddContent(61, product.Translations.GetDescription());
                builder.CloseElement();
                builder.AddMarkupContent(62, "\n                            ");

                builder.OpenElement(63, "td");
                builder.AddAttribute(64, "class", "text-right flex justify-end gap-2");
                builder.OpenElement(65, "a");
                builder.AddAttribute(66, "class", "btn btn-ghost btn-xs btn-primary");
                // Edit opens the same manage-product page as Add Product, with the product Id
                // added to the path.
                builder.AddAttribute(67, "href", $"/manage-product/{product.Id}");
                builder.AddMarkupContent(68, "\n                                    Edit\n                                ");
                builder.CloseElement();
                builder.AddMarkupContent(69, "\n                                ");
                builder.OpenElement(70, "button");
                builder.AddAttribute(71, "class", "btn btn-ghost btn-xs btn-error");
                // foreach gives each iteration its own product variable, so each row's Delete
                // button acts on that row's product.
                builder.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Remove(product)));
                builder.AddMarkupContent(73, "\n                                    Delete\n                                ");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(74, "\n\n    ");

        // Paging
        builder.OpenElement(75, "div");
        builder.AddAttribute(76, "class", "mt-4");
        builder.OpenComponent<PaginationComp>(77);
        builder.AddComponentParameter(78, "PaginationModel", pagination);
        // PaginationComp reports the chosen page number, which HandlePageChange stores before
        // reloading.
        builder.AddComponentParameter(79, "OnSearch", EventCallback.Factory.Create<int>(this, HandlePageChange));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// The first load runs during initialization; _loading is set before the API call is awaited,
    /// so the first render shows the spinner.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadProducts();
    }

    /// <summary>
    /// Sets _loading, fetches one page for the current productFilter and pagination, then stores
    /// the items and the count; null Items becomes an empty list. On any exception it writes the
    /// message to the console, empties the list and shows an error toast. The finally block always
    /// clears _loading, so a failed call does not leave the spinner showing.
    /// </summary>
    private async Task LoadProducts()
    {
        _loading = true;
        try
        {
            var result = await productAPIConsumer.FetchProduct(productFilter, pagination);
            products = result.Items ?? [];
            // ItemsCount takes the result's Count and reaches PaginationComp through the
            // pagination model passed to it.
            pagination.ItemsCount = result.Count;
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error loading products: {ex.Message}");
            products = [];
            ToastService.ShowToast("Failed to load products", ToastLevel.Error);
        }
        finally
        {
            _loading = false;
        }
    }

    /// <summary>
    /// Stores the page passed by PaginationComp or the search button, then reloads with the current
    /// filter.
    /// </summary>
    private async Task HandlePageChange(int page)
    {
        pagination.CurrentPage = page;
        await LoadProducts();
    }

    /// <summary>
    /// Only Enter starts a search, and it always returns to page 1 so the new query's results are
    /// shown from the start.
    /// </summary>
    private async Task HandleKeyUp(KeyboardEventArgs e)
    {
        if (e.Key == "Enter")
        {
            pagination.CurrentPage = 1;
            await LoadProducts();
        }
    }

    /// <summary>
    /// Replacing the filter returns every criterion to ProductFilter's defaults before page 1 is
    /// reloaded.
    /// </summary>
    private async Task ClearFilters()
    {
        productFilter = new ProductFilter();
        pagination.CurrentPage = 1;
        await LoadProducts();
    }

    private async Task Remove(ProductVM product)
    {
        // Calls the browser's window.confirm through JS interop and waits for the user's choice;
        // Cancel returns false and nothing else happens.
        bool confirmed = await JS.InvokeAsync<bool>("confirm", $"Are you sure you want to delete '{product.Translations.GetName()}'?");
        
        if (confirmed)
        {
            // A product without an Id cannot be deleted, so the method returns without showing a
            // toast.
            if (!product.Id.HasValue)
            {
                return;
            }
            try
            {
                // The API takes the Id as a string; a false result leads to a failure toast, and
                // an exception shows its message in an error toast.
                bool isSuccess = await productAPIConsumer.DeleteProduct(product.Id.Value.ToString());
                if (isSuccess)
                {
                    ToastService.ShowToast("Product deleted successfully", ToastLevel.Success);
                    // The reload keeps the current page, so the table and the item count reflect
                    // the removal.
                    await LoadProducts();
                }
                else
                {
                    ToastService.ShowToast("Failed to delete product", ToastLevel.Error);
                }
            }
            catch (Exception ex)
            {
                ToastService.ShowToast($"Error: {ex.Message}", ToastLevel.Error);
            }
        }
    }
}
