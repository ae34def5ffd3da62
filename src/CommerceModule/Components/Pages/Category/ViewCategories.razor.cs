/*
 * Admin page that lists categories either as a filtered, paged table or as a tree, and lets the
 * admin search, filter by the bundle flag, page through results, edit and delete. The render
 * method reads the shared fields (_viewType, _loading, categories, _categoryTree, categoryFilter,
 * pagination) and wires buttons and inputs to handler methods. Each handler changes those fields
 * and then calls LoadCategories or LoadTree through the API consumer, and Blazor re-renders from
 * the new state. Initialization loads whichever view is active, which is the table by default.
 */
using Commerce.Contracts.DTOs;
using CommerceModule.Extensions;
using Common.Services;
using ECommerce.Services;

using Generic.Contracts.Generics;

using LayoutLib.Components;
using LayoutLib.Services;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

using System.Linq;

namespace CommerceModule.Components.Pages.Category;

/// <summary>
/// Reached at /admin/categories and rendered inside AdminLayout; there are no route parameters, so
/// all page state lives in the fields below.
/// </summary>
[Layout(typeof(AdminLayout))]
[Route("/admin/categories")]
public class ViewCategories : ComponentBase
{
    /// <summary>
    /// Rebuilds the whole page from the current field values on every render. The integer passed to
    /// each builder call is a sequence number Blazor uses to match elements between renders, so
    /// those numbers must stay unique and in source order when the markup is edited.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "flex flex-col h-full w-full gap-5 p-6");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "flex flex-row justify-between items-center bg-base-100 p-4 rounded-2xl border border-base-300 shadow-sm");
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "flex items-center gap-4");
        __builder.AddMarkupContent(6, "<h1 class=\"text-3xl font-extrabold tracking-tight text-base-content\">Categories</h1>\n            ");
        __builder.OpenElement(7, "div");
        __builder.AddAttribute(8, "class", "join border border-base-300");
        __builder.OpenElement(9, "button");
        // The toggle for the active view gets btn-primary and the other gets btn-ghost, so the
        // highlight follows _viewType once SetView triggers a re-render.
        __builder.AddAttribute(10, "class", "join-item btn btn-sm " + (_viewType == ViewType.Table ? "btn-primary" : "btn-ghost"));
        // Clicking Table calls SetView, which also refetches data for the chosen view.
        __builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetView(ViewType.Table)));
        __builder.AddMarkupContent(12, "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-4 w-4 mr-1\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M3 10h18M3 14h18m-9-4v8m-7 0h14a2 2 0 002-2V8a2 2 0 00-2-2H5a2 2 0 00-2 2v8a2 2 0 002 2z\"></path></svg>\n                    Table\n                ");
        __builder.CloseElement();
        __builder.AddMarkupContent(13, "\n                ");
        __builder.OpenElement(14, "button");
        __builder.AddAttribute(15, "class", "join-item btn btn-sm " + (_viewType == ViewType.Tree ? "btn-primary" : "btn-ghost"));
        __builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetView(ViewType.Tree)));
        __builder.AddMarkupContent(17, "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-4 w-4 mr-1\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M9 5H7a2 2 0 00-2 2v12a2 2 0 002 2h10a2 2 0 002-2V7a2 2 0 00-2-2h-2M9 5a2 2 0 002 2h2a2 2 0 002-2M9 5a2 2 0 012-2h2a2 2 0 012 2m-3 7h3m-3 4h3m-6-4h.01M9 16h.01\"></path></svg>\n                    Tree\n                ");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(18, "\n        ");
        // A plain link, so it navigates without any handler; the Edit links below append a
        // category id to this same path.
        __builder.AddMarkupContent(19, "<a class=\"btn btn-primary shadow-lg\" href=\"/manage-category\"><svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-5 w-5 mr-1\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M12 4v16m8-8H4\"></path></svg>\n            Add Category\n        </a>");
        __builder.CloseElement();
        __builder.AddMarkupContent(20, "\n\n    ");
        __builder.OpenElement(21, "div");
        __builder.AddAttribute(22, "class", "bg-base-200 p-4 rounded-lg");
        __builder.OpenElement(23, "div");
        __builder.AddAttribute(24, "class", "flex flex-col sm:flex-row gap-4 items-end");
        __builder.OpenElement(25, "div");
        __builder.AddAttribute(26, "class", "form-control w-full max-w-xs");
        __builder.AddMarkupContent(27, "<label class=\"label\"><span class=\"label-text\">Search Categories</span></label>\n                ");
        __builder.OpenElement(28, "div");
        __builder.AddAttribute(29, "class", "relative");
        __builder.OpenElement(30, "input");
        __builder.AddAttribute(31, "type", "text");
        __builder.AddAttribute(32, "placeholder", "Search by name...");
        __builder.AddAttribute(33, "class", "input input-bordered w-full pr-10");
        // Keyup acts only on Enter (see HandleKeyUp), so typing alone updates the filter name
        // without sending a query.
        __builder.AddAttribute(34, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyUp));
        // Two-way binding: value shows categoryFilter.Name and oninput writes each change back to
        // it. SetUpdatesAttributeName tells the renderer the input updates 'value' itself, so a
        // re-render does not overwrite what the user is typing.
        __builder.AddAttribute(35, "value", BindConverter.FormatValue(categoryFilter.Name));
        __builder.AddAttribute(36, "oninput", EventCallback.Factory.CreateBinder(this, value => categoryFilter.Name = value, categoryFilter.Name));
        __builder.SetUpdatesAttributeName("value");
        __builder.CloseElement();
        __builder.AddMarkupContent(37, "\n                    ");
        __builder.OpenElement(38, "button");
        __builder.AddAttribute(39, "type", "button");
        __builder.AddAttribute(40, "class", "absolute right-0 top-0 h-full px-3 flex items-center justify-center");
        // The search icon button runs the same query as Enter and restarts at page 1.
        __builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandlePageChange(1)));
        __builder.AddMarkupContent(42, "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-5 w-5 opacity-50\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M21 21l-6-6m2-5a7 7 0 11-14 0 7 7 0 0114 0z\"></path></svg>");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(43, "\n\n            ");
        __builder.OpenElement(44, "div");
        __builder.AddAttribute(45, "class", "form-control w-full max-w-xs");
        __builder.AddMarkupContent(46, "<label class=\"label\"><span class=\"label-text\">Is Bundle</span></label>\n                ");
        __builder.OpenElement(47, "select");
        __builder.AddAttribute(48, "class", "select select-bordered w-full");
        // A null IsBundle maps to the empty 'All' option. True or false become lowercase strings
        // that match the option values; for example, IsBundle=false selects 'Category'.
        __builder.AddAttribute(49, "value", categoryFilter.IsBundle?.ToString().ToLower() ?? "");
        // OnIsBundleChanged parses the selected option back into the filter and reloads.
        __builder.AddAttribute(50, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnIsBundleChanged));
        __builder.OpenElement(51, "option");
        __builder.AddAttribute(52, "value");
        __builder.AddContent(53, "All");
        __builder.CloseElement();
        __builder.AddMarkupContent(54, "\n                    ");
        __builder.OpenElement(55, "option");
        __builder.AddAttribute(56, "value", "true");
        __builder.AddContent(57, "Bundle");
        __builder.CloseElement();
        __builder.AddMarkupContent(58, "\n                    ");
        __builder.OpenElement(59, "option");
        __builder.AddAttribute(60, "value", "false");
        __builder.AddContent(61, "Category");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(62, "\n\n            ");
        __builder.OpenElement(63, "button");
        __builder.AddAttribute(64, "class", "btn btn-ghost");
        // Resets both filters and the page, then refetches the table.
        __builder.AddAttribute(65, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearFilters));
        __builder.AddContent(66, "Clear");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        // Only one view is rendered: the table branch reads categories and pagination, and the
        // tree branch reads _categoryTree.
        if (_viewType == ViewType.Table)
        {
            __builder.OpenElement(67, "div");
            __builder.AddAttribute(68, "class", "overflow-x-auto bg-base-100 rounded-lg shadow");
            __builder.OpenElement(69, "table");
            __builder.AddAttribute(70, "class", "table w-full");
            __builder.AddMarkupContent(71, "<thead><tr><th class=\"w-16\">Pic</th>\n                        <th>Name</th>\n                        <th class=\"hidden md:table-cell\">Description</th>\n                        <th>Type</th>\n                        <th class=\"text-right\">Actions</th></tr></thead>\n                ");
            __builder.OpenElement(72, "tbody");
            // While LoadCategories is running, the spinner row replaces any older rows; it spans
            // all five header columns, hence colspan 5.
            if (_loading)
            {
                __builder.AddMarkupContent(73, "<tr><td colspan=\"5\" class=\"text-center py-10\"><span class=\"loading loading-spinner loading-lg text-primary\"></span></td></tr>");
            }
            else if (categories == null || !categories.Any())
            {
                // A null or empty list shows a single placeholder row instead of data.
                __builder.AddMarkupContent(74, "<tr><td colspan=\"5\" class=\"text-center py-10 opacity-50\">No categories found.</td></tr>");
            }
            else
            {
                foreach (var category in categories)
                {
                    __builder.OpenElement(75, "tr");
                    __builder.AddAttribute(76, "class", "hover");
                    __builder.OpenElement(77, "td");
                    __builder.OpenElement(78, "div");
                    __builder.AddAttribute(79, "class", "avatar");
                    __builder.OpenElement(80, "div");
                    __builder.AddAttribute(81, "class", "mask mask-squircle w-12 h-12 bg-base-200");
                    // Only the first photo is shown; with no photos, a placeholder icon is drawn
                    // in the same avatar frame.
                    if (category.Photos != null && category.Photos.Any())
                    {
                        __builder.OpenElement(82, "img");
                        __builder.AddAttribute(83, "src", category.Photos.First());
                        __builder.AddAttribute(84, "alt", "Category image");
                        __builder.AddAttribute(85, "class", "object-fill h-full w-full");
                        __builder.CloseElement();
                    }
                    else
                    {
                        __builder.AddMarkupContent(86, "<div class=\"flex items-center justify-center h-full w-full opacity-30\"><svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-6 w-6\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M4 16l4.586-4.586a2 2 0 012.828 0L16 16m-2-2l1.586-1.586a2 2 0 012.828 0L20 14m-6-6h.01M6 20h12a2 2 0 002-2V6a2 2 0 00-2-2H6a2 2 0 00-2 2v12a2 2 0 002 2z\"></path></svg></div>");
                    }
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.AddMarkupContent(87, "\n                                ");
                    __builder.OpenElement(88, "td");
                    __builder.AddAttribute(89, "class", "font-medium text-primary");
                    // Name and description come from the Translations extension helpers, not from
                    // plain fields on the view model.
                    __builder.AddContent(90, category.Translations.GetName());
                    __builder.CloseElement();
                    __builder.AddMarkupContent(91, "\n                                ");
                    __builder.OpenElement(92, "td");
                    __builder.AddAttribute(93, "class", "hidden md:table-cell max-w-xs truncate");
                    __builder.AddContent(94, category.Translations.GetDescription());
                    __builder.CloseElement();
                    __builder.AddMarkupContent(95, "\n                                ");
                    __builder.OpenElement(96, "td");
                    if (category.IsBundle)
                    {
                        __builder.AddMarkupContent(97, "<div class=\"badge badge-primary badge-sm\">Bundle</div>");
                    }
                    else
                    {
                        __builder.AddMarkupContent(98, "<div class=\"badge badge-ghost badge-sm\">Category</div>");
                    }
                    __builder.CloseElement();
                    __builder.AddMarkupContent(99, "\n                                ");
                    __builder.OpenElement(100, "td");
                    __builder.AddAttribute(101, "class", "text-right flex justify-end gap-2");
                    __builder.OpenElement(102, "a");
                    __builder.AddAttribute(103, "class", "btn btn-ghost btn-xs btn-primary");
                    // Edit opens the manage page for this category's Id; NavigateToEdit builds the
                    // same URL for tree items.
                    __builder.AddAttribute(104, "href", $"/manage-category/{category.Id}");
                    __builder.AddMarkupContent(105, "\n                                        Edit\n                                    ");
                    __builder.CloseElement();
                    __builder.AddMarkupContent(106, "\n                                    ");
                    __builder.OpenElement(107, "button");
                    __builder.AddAttribute(108, "class", "btn btn-ghost btn-xs btn-error");
                    // The lambda captures this iteration's category, so each row's Delete button
                    // removes its own item.
                    __builder.AddAttribute(109, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Remove(category)));
                    __builder.AddMarkupContent(110, "\n                                        Delete\n                                    ");
                    __builder.CloseElement();
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.OpenElement(111, "div");
            __builder.AddAttribute(112, "class", "mt-4");
            // The pager reports the chosen page number through OnSearch into HandlePageChange,
            // which reloads the table with the current filter.
            __builder.OpenComponent<Common.Common.PaginationComp>(113);
            __builder.AddComponentParameter(114, "PaginationModel", pagination);
            __builder.AddComponentParameter(115, "OnSearch", EventCallback.Factory.Create<int>(this, HandlePageChange));
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        else
        {
            __builder.OpenElement(116, "div");
            __builder.AddAttribute(117, "class", "overflow-x-auto pb-4 custom-scrollbar");
            __builder.OpenElement(118, "div");
            __builder.AddAttribute(119, "class", "inline-block min-w-max space-y-4");
            // Each root node goes to CategoryTreeItem, and that item's OnEdit callback navigates
            // to the edit page.
            foreach (var domainNode in _categoryTree)
            {
                __builder.OpenComponent<CategoryTreeItem>(120);
                __builder.AddComponentParameter(121, "Category", domainNode);
                __builder.AddComponentParameter(122, "OnEdit", EventCallback.Factory.Create<CategoryVM>(this, NavigateToEdit));
                __builder.CloseComponent();
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }
        __builder.CloseElement();
    }
    private enum ViewType { Table, Tree }
    /// <summary>
    /// Filter criteria sent with every table fetch; ClearFilters replaces it with a fresh instance.
    /// </summary>
    private CategoryFilter categoryFilter = new();
    /// <summary>
    /// Paging state shared with the pager component. The page size is fixed at 10, paging starts at
    /// page 1, and each table fetch updates ItemsCount.
    /// </summary>
    private Pagination pagination = new Pagination
    {
        PageSize = 10,
        CurrentPage = 1
    };
    /// <summary>
    /// True while a fetch is in flight; the table body shows a spinner during that time.
    /// </summary>
    private bool _loading = false;
    private ViewType _viewType = ViewType.Table;

    [Inject] private NavigationManager nav { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IToastService ToastService { get; set; }
    [Inject] private CategoryAPIConsumer categoryAPIConsumer { get; set; }
    [Inject] private IStringLocalizer<SharedRes> Loc { get; set; }
    /// <summary>
    /// The current page of table rows; it starts empty so the render never sees null.
    /// </summary>
    private List<CategoryVM> categories = [];
    /// <summary>
    /// Root nodes for the tree view; these are fetched only when that view is active.
    /// </summary>
    private List<CategoryVM> _categoryTree = [];

    protected override async Task OnInitializedAsync()
    {
        await LoadData();
    }

    /// <summary>
    /// Fetches only the data the active view needs.
    /// </summary>
    private async Task LoadData()
    {
        if (_viewType == ViewType.Table)
            await LoadCategories();
        else
            await LoadTree();
    }

    /// <summary>
    /// The view is set before loading so that LoadData picks the matching fetch; each switch
    /// triggers a fresh fetch.
    /// </summary>
    private async Task SetView(ViewType type)
    {
        _viewType = type;
        await LoadData();
    }

    private async Task LoadCategories()
    {
        // Set before the await so the render Blazor performs while the call is pending shows the
        // spinner; the finally block clears it whether the call succeeds or throws.
        _loading = true;
        try
        {
            // Sends the filter and the page together; the result supplies this page's rows and the
            // total count the pager uses.
            var result = await categoryAPIConsumer.FetchCategory(categoryFilter, pagination);
            // A null list from the API is turned into an empty one, so the table shows the 'No
            // categories found.' row.
            categories = result.categories ?? [];
            pagination.ItemsCount = result.count;
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error loading categories: {ex.Message}");
            // On failure the table is emptied, and the error is logged and shown as a toast;
            // pagination.ItemsCount keeps its previous value.
            categories = [];
            ToastService.ShowToast("Failed to load categories", ToastLevel.Error);
        }
        finally
        {
            _loading = false;
        }
    }

    private async Task LoadTree()
    {
        _loading = true;
        try
        {
            _categoryTree = await categoryAPIConsumer.FetchCategoryTree();
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error loading tree: {ex.Message}");
            // On failure _categoryTree keeps its previous contents, whereas the table path empties
            // its list.
            ToastService.ShowToast("Failed to load category tree", ToastLevel.Error);
        }
        finally
        {
            _loading = false;
        }
    }

    /// <summary>
    /// Edit handler for the tree view; it navigates to the same URL as the table's Edit link.
    /// </summary>
    private void NavigateToEdit(CategoryVM category)
    {
        nav.NavigateTo($"/manage-category/{category.Id}");
    }

    /// <summary>
    /// Shared by the pager and the search button, which passes 1; the current filter is kept.
    /// </summary>
    private async Task HandlePageChange(int page)
    {
        pagination.CurrentPage = page;
        await LoadCategories();
    }

    private async Task HandleKeyUp(KeyboardEventArgs e)
    {
        // Only Enter starts a search, and it restarts at page 1 because the filtered result may
        // have fewer pages than the current page number.
        if (e.Key == "Enter")
        {
            pagination.CurrentPage = 1;
            await LoadCategories();
        }
    }

    private async Task OnIsBundleChanged(ChangeEventArgs e)
    {
        // The empty 'All' option clears the filter to null, while 'true' or 'false' parse to a
        // bool; for example, choosing Bundle sets IsBundle to true.
        var val = e.Value?.ToString();
        if (string.IsNullOrEmpty(val))
            categoryFilter.IsBundle = null;
        else
            categoryFilter.IsBundle = bool.Parse(val);

        // Goes back to page 1 because the filtered total can shrink below the current page.
        pagination.CurrentPage = 1;
        await LoadCategories();
    }

    private async Task ClearFilters()
    {
        // A new CategoryFilter clears both the search text and the bundle choice, so the bound
        // input and select show their defaults on the next render.
        categoryFilter = new CategoryFilter();
        pagination.CurrentPage = 1;
        await LoadCategories();
    }

    private async Task Remove(CategoryVM category)
    {
        // Without an Id there is nothing to delete, so the method returns without prompting.
        if (category.Id == null) return;

        // Calls the browser's window.confirm through JS interop; the dialog waits for the user,
        // and the call returns true only when OK is pressed.
        var confirmed = await JS.InvokeAsync<bool>("confirm", $"Are you sure you want to delete '{category.Translations.GetName()}'?");
        if (confirmed)
        {
            try
            {
                // The API takes the id as a string. A false result and a thrown exception both end
                // in an error toast, and neither one reloads the list.
                var isSuccess = await categoryAPIConsumer.DeleteCategory(category.Id.Value.ToString());
                if (isSuccess)
                {
                    ToastService.ShowToast("Category deleted successfully", ToastLevel.Success);
                    // Reloads the current page with the same filter so the deleted row disappears.
                    await LoadCategories();
                }
                else
                {
                    ToastService.ShowToast("Failed to delete category", ToastLevel.Error);
                }
            }
            catch (Exception ex)
            {
                ToastService.ShowToast($"Error: {ex.Message}", ToastLevel.Error);
            }
        }
    }
}
