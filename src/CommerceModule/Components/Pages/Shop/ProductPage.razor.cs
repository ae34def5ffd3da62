/*
 * Renders the product detail page for the GUID in the route, loading the product through
 * ProductService and drawing one of three states: a loading spinner, a not-found message with a
 * link back to the shop, or the full product view. OnParametersSetAsync fills _product and clears
 * _loading, and BuildRenderTree reads those two fields on each render to pick the state. The full
 * view shows an image gallery, the name, the price and any discount, description and
 * technical-detail tabs, cart and favorite buttons, and, for bundles, a grid of child product
 * cards. The active tab lives in _activeTab, and favorite state is read and toggled through
 * ShopState using the Id string.
 */
using System.Net.Http.Json;
using Commerce.Contracts.DTOs;
using CommerceModule.Extensions;
using CommerceModule.Services;
using ECommerce.Services;
using Generic.ImageViewer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace CommerceModule.Components.Pages.Shop;

/// <summary>
/// The guid constraint means only a path segment that parses as a GUID reaches this page, and that
/// value is bound to Id.
/// </summary>
[Route("/product/{Id:guid}")]
public class ProductPage : ComponentBase
{
    [Inject] private ProductAPIConsumer ProductService { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedRes> Loc { get; set; } = default!;
    /// <summary>
    /// Holds favorite flags keyed by product id string; the favorite button reads and flips them
    /// through this service.
    /// </summary>
    [Inject] private ShopStateService ShopState { get; set; } = default!;

    [Parameter]
    public Guid Id { get; set; }

    /// <summary>
    /// Null both before the first fetch finishes and after a failed or empty fetch; _loading is
    /// what tells the two apart in BuildRenderTree.
    /// </summary>
    private ProductVM? _product;
    /// <summary>
    /// Starts true so a render that happens before OnParametersSetAsync completes shows the spinner
    /// instead of the not-found message.
    /// </summary>
    private bool _loading = true;
    /// <summary>
    /// Holds either "description" or "technical". It is not reset in OnParametersSetAsync, so the
    /// chosen tab stays selected when Id changes.
    /// </summary>
    private string _activeTab = "description";

    /// <summary>
    /// Runs on first load and again whenever Id changes, for example when a bundle child link leads
    /// to another product page. A null result and a thrown exception both leave _product null,
    /// which BuildRenderTree renders as not found.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Set again on each parameter change so that, while a new Id is being fetched, the spinner
        // hides the previously loaded product.
        _loading = true;
        try
        {
            _product = await ProductService.GetProduct(Id.ToString());
        }
        catch (Exception ex)
        {
            // The exception is only written to the console and not rethrown, so a failed fetch
            // shows as not found rather than as an error.
            Console.WriteLine($"Error fetching product: {ex.Message}");
            _product = null;
        }
        finally
        {
            // Runs on both the success and failure paths, so the spinner is always cleared once
            // the fetch ends.
            _loading = false;
        }
    }

    /// <summary>
    /// Builds the markup by hand with fixed sequence numbers; the renderer diffs by these numbers,
    /// so each call site keeps its own literal and branches use distinct ranges. Every OpenElement
    /// or OpenComponent must be matched by a CloseElement or CloseComponent in the same branch, or
    /// the tree becomes unbalanced.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container mx-auto px-4 py-8 md:py-16");

        // The loading check comes first because _product is also null while a fetch is running.
        if (_loading)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "flex flex-col items-center justify-center min-h-[50vh] gap-4");
            builder.AddMarkupContent(4, "<div class=\"loading loading-spinner loading-lg text-primary\"></div>\n            ");
            builder.OpenElement(5, "p");
            builder.AddAttribute(6, "class", "text-gray-500 animate-pulse");
            builder.AddContent(7, Loc["Loading_Product"].Value);
            builder.AddContent(8, "...");
            builder.CloseElement();
            builder.CloseElement();
        }
        else if (_product == null)
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "flex flex-col items-center justify-center min-h-[50vh] gap-6 text-center");
            builder.AddMarkupContent(11, "<div class=\"bg-red-50 p-6 rounded-full\"><svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-16 w-16 text-red-500\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M9.172 9.172a4 4 0 015.656 0M9 10h.01M15 10h.01M21 12a9 9 0 11-18 0 9 9 0 0118 0z\"></path></svg></div>\n            ");
            builder.OpenElement(12, "h2");
            builder.AddAttribute(13, "class", "text-2xl font-bold text-gray-800");
            builder.AddContent(14, Loc["Product_Not_Found"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n            ");
            builder.OpenElement(16, "a");
            builder.AddAttribute(17, "href", "/shop");
            builder.AddAttribute(18, "class", "btn btn-primary");
            builder.AddContent(19, Loc["Back_to_Shop"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "grid grid-cols-1 lg:grid-cols-2 gap-12 lg:gap-20");

            // Gallery
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "w-full");
            builder.OpenComponent<ImageViewer>(24);
            builder.AddComponentParameter(25, "Width", 5);
            builder.AddComponentParameter(26, "Height", 4);
            builder.AddComponentParameter(27, "ThumbSize", 100);
            // Falls back to an empty array so the image viewer never receives a null list when the
            // product has no photos.
            builder.AddComponentParameter(28, "MediaUrls", _product.Photos ?? Array.Empty<string>());
            builder.AddComponentParameter(29, "Class", "sticky top-24");
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(30, "\n\n            \n            ");

            // Details
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "flex flex-col gap-8");

            builder.OpenElement(33, "div");
            // The category badge is skipped for a null or empty category name.
            if (!string.IsNullOrEmpty(_product.CategoryName))
            {
                builder.OpenElement(34, "span");
                builder.AddAttribute(35, "class", "inline-block px-3 py-1 bg-primary/10 text-primary text-xs font-bold uppercase tracking-widest rounded-full mb-4");
                builder.AddContent(36, _product.CategoryName);
                builder.CloseElement();
            }
            builder.OpenElement(37, "h1");
            builder.AddAttribute(38, "class", "text-4xl md:text-5xl font-black text-gray-900 leading-tight mb-4");
            builder.AddContent(39, _product.Translations.GetName());
            builder.CloseElement();
            builder.AddMarkupContent(40, "\n\n                    ");

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "flex items-center gap-4");
            builder.OpenElement(43, "span");
            builder.AddAttribute(44, "class", "text-3xl font-bold text-primary");
            // Missing values count as zero through GetValueOrDefault. With no discount the
            // multiplier is 1 - 0 / 100 = 1, so the shown value is the price rounded to two
            // decimals.
            builder.AddContent(45, Math.Round(_product.Price.GetValueOrDefault() * (1 - _product.Discount.GetValueOrDefault() / 100), 2));
            builder.AddMarkupContent(46, " $\n                        ");
            builder.CloseElement();
            // A null Discount compares as false, so the struck-through original price and the
            // percentage badge appear only for a positive discount.
            if (_product.Discount > 0)
            {
                builder.OpenElement(47, "span");
                builder.AddAttribute(48, "class", "text-xl text-gray-400 line-through");
                builder.AddContent(49, _product.Price);
                builder.AddContent(50, " $");
                builder.CloseElement();
                builder.AddMarkupContent(51, "\n                            ");
                builder.OpenElement(52, "span");
                builder.AddAttribute(53, "class", "bg-green-500 text-white text-xs font-bold px-2 py-1 rounded");
                builder.AddMarkupContent(54, "\n                                -");
                builder.AddContent(55, _product.Discount);
                builder.AddMarkupContent(56, "%\n                            ");
                builder.CloseElement();
            }
            // Closes the price row; the next CloseElement closes the name and price block opened
            // before the category badge.
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(57, "\n\n                ");

            // Tabs
            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "tabs tabs-bordered mb-4");
            builder.OpenElement(60, "button");
            // Highlight classes are added only to the tab whose key matches _activeTab; the other
            // tab gets a trailing empty string.
            builder.AddAttribute(61, "class", "tab tab-lg " + (_activeTab == "description" ? "tab-active font-bold text-primary" : ""));
            // Passing this as the receiver makes the component re-render after the click handler
            // changes _activeTab, which switches the tab content below.
            builder.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _activeTab = "description"));
            builder.AddContent(63, Loc["Description"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(64, "\n                    ");
            builder.OpenElement(65, "button");
            builder.AddAttribute(66, "class", "tab tab-lg " + (_activeTab == "technical" ? "tab-active font-bold text-primary" : ""));
            builder.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _activeTab = "technical"));
            builder.AddContent(68, Loc["Technical_Details"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(69, "\n\n                ");

            // Tab content
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "min-h-[200px]");
            // Any _activeTab value other than the two keys renders an empty content area.
            if (_activeTab == "description")
            {
                builder.OpenElement(72, "div");
                builder.AddAttribute(73, "class", "prose prose-lg text-gray-600 max-w-none animate-in fade-in duration-300");
                builder.OpenElement(74, "p");
                builder.AddContent(75, _product.Translations.GetDescription());
                builder.CloseElement();
                builder.CloseElement();
            }
            else if (_activeTab == "technical")
            {
                // A null or empty list shows the fallback message instead of an empty definition
                // list. GetTechnicalDetails is called again for each check and for the loop below.
                if (_product.Translations.GetTechnicalDetails() != null
                    && _product.Translations.GetTechnicalDetails().Any())
                {
                    builder.OpenElement(76, "div");
                    builder.AddAttribute(77, "class", "bg-gray-50 rounded-2xl p-6 md:p-8 animate-in fade-in duration-300");
                    builder.OpenElement(78, "h3");
                    builder.AddAttribute(79, "class", "text-xl font-bold mb-6 flex items-center gap-2");
                    builder.AddMarkupContent(80, "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-6 w-6 text-primary\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M9 12h6m-6 4h6m2 5H7a2 2 0 01-2-2V5a2 2 0 012-2h5.586a1 1 0 01.707.293l5.414 5.414a1 1 0 01.293.707V19a2 2 0 01-2 2z\"></path></svg>\n                                    ");
                    builder.AddContent(81, Loc["Technical_Specifications"].Value);
                    builder.CloseElement();
                    builder.AddMarkupContent(82, "\n                                ");
                    builder.OpenElement(83, "dl");
                    builder.AddAttribute(84, "class", "grid grid-cols-1 md:grid-cols-2 gap-x-8 gap-y-4");
                    // Each detail becomes a wrapper div holding a term and its value. Every
                    // iteration reuses the same sequence numbers, so the rows are matched by
                    // position when the list is diffed.
                    foreach (TechnicalDetailVM detail in _product.Translations.GetTechnicalDetails())
                    {
                        builder.OpenElement(85, "div");
                        builder.AddAttribute(86, "class", "flex flex-col border-b border-gray-200 pb-2");
                        builder.OpenElement(87, "dt");
                        builder.AddAttribute(88, "class", "text-sm font-semibold text-gray-500");
                        builder.AddContent(89, detail.Key);
                        builder.CloseElement();
                        builder.AddMarkupContent(90, "\n                                            ");
                        builder.OpenElement(91, "dd");
                        builder.AddAttribute(92, "class", "text-base text-gray-900 font-medium");
                        builder.AddContent(93, detail.Value);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(94, "p");
                    builder.AddAttribute(95, "class", "text-gray-500 italic");
                    builder.AddContent(96, Loc["No_Technical_Details_Available"].Value);
                    builder.CloseElement();
                }
            }
            // Closes the tab content area, whichever branch filled it.
            builder.CloseElement();
            builder.AddMarkupContent(97, "\n\n                ");

            // Actions
            builder.OpenElement(98, "div");
            builder.AddAttribute(99, "class", "pt-6 flex flex-wrap gap-4");
            builder.OpenElement(100, "button");
            builder.AddAttribute(101, "class", "btn btn-primary btn-lg flex-1 md:flex-none md:min-w-[200px] shadow-xl shadow-primary/20");
            builder.AddMarkupContent(102, "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-5 w-5 mr-2\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M16 11V7a4 4 0 00-8 0v4M5 9h14l1 12H4L5 9z\"></path></svg>\n                        ");
            builder.AddContent(103, Loc["Add_to_Cart"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(104, "\n                    ");
            builder.OpenElement(105, "button");
            // Favorite state is looked up by the route Id rather than _product.Id; the button is
            // styled as an error when favorited and outlined otherwise.
            builder.AddAttribute(106, "class", "btn btn-lg " + (ShopState.IsFavorite(Id.ToString()) ? "btn-error" : "btn-outline"));
            // Toggles the favorite for this Id. Because this is the receiver, the component
            // re-renders afterwards and the button class reflects the new state.
            builder.AddAttribute(161, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShopState.ToggleFavorite(Id.ToString())));
            builder.AddMarkupContent(107, "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-5 w-5 mr-2\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M4.318 6.318a4.5 4.5 0 000 6.364L12 20.364l7.682-7.682a4.5 4.5 0 00-6.364-6.364L12 7.636l-1.318-1.318a4.5 4.5 0 00-6.364 0z\"></path></svg>\n                        ");
            builder.AddContent(108, Loc["Favorite"].Value);
            builder.CloseElement();
            builder.CloseElement();

            // Closes the details column; the following CloseElement closes the two-column grid, so
            // the bundle section sits below both columns.
            builder.CloseElement();
            builder.CloseElement();

            // Bundle contents
            if (_product.IsBundle && _product.ChildProducts != null && _product.ChildProducts.Any())
            {
                builder.OpenElement(109, "div");
                builder.AddAttribute(110, "class", "mt-20 pt-16 border-t border-gray-100 animate-in slide-in-from-bottom-10 duration-700");
                builder.OpenElement(111, "div");
                builder.AddAttribute(112, "class", "flex flex-col gap-10");

                builder.OpenElement(113, "div");
                builder.AddAttribute(114, "class", "flex items-center justify-between");
                builder.OpenElement(115, "h2");
                builder.AddAttribute(116, "class", "text-3xl font-black text-gray-900 tracking-tight flex items-center gap-3");
                builder.AddMarkupContent(117, "<div class=\"p-2 bg-primary/10 rounded-xl text-primary\"><svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-6 w-6\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M19 11H5m14 0a2 2 0 012 2v6a2 2 0 01-2 2H5a2 2 0 01-2-2v-6a2 2 0 012-2m14 0V9a2 2 0 00-2-2M5 11V9a2 2 0 012-2m0 0V5a2 2 0 012-2h6a2 2 0 012 2v2M7 7h10\"></path></svg></div>\n                            ");
                builder.AddContent(118, Loc["Included_in_this_Bundle"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(119, "\n                        ");
                builder.OpenElement(120, "div");
                builder.AddAttribute(121, "class", "flex items-center gap-3");
                builder.OpenElement(122, "span");
                builder.AddAttribute(123, "class", "text-sm font-bold text-gray-400 uppercase tracking-widest");
                builder.AddContent(124, Loc["Consisting_of"].Value);
                builder.AddContent(125, ":");
                builder.CloseElement();
                builder.AddMarkupContent(126, "\n                            ");
                builder.OpenElement(127, "div");
                builder.AddAttribute(128, "class", "badge badge-md badge-primary font-bold opacity-80 shadow-lg shadow-primary/10");
                // Shows the number of children, for example 3 followed by the localized word for
                // items.
                builder.AddContent(129, _product.ChildProducts.Count);
                builder.AddContent(130, " ");
                builder.AddContent(131, Loc["Items"].Value);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(132, "\n\n                    ");

                builder.OpenElement(133, "div");
                builder.AddAttribute(134, "class", "grid grid-cols-1 md:grid-cols-2 lg:grid-cols-3 xl:grid-cols-4 gap-8");
                // Each child gets a card with an image, its name, a shortened description and a
                // details link.
                foreach (ProductVM child in _product.ChildProducts)
                {
                    builder.OpenElement(135, "div");
                    builder.AddAttribute(136, "class", "group flex flex-col bg-white border border-gray-100 rounded-3xl overflow-hidden shadow-sm hover:shadow-2xl hover:border-primary/20 transition-all duration-500 hover:-translate-y-2");

                    builder.OpenElement(137, "div");
                    builder.AddAttribute(138, "class", "h-48 overflow-hidden bg-gray-50 relative");
                    // The property pattern matches only a non-null array with at least one entry;
                    // null or empty photo arrays get the placeholder icon.
                    if (child.Photos is { Length: > 0 })
                    {
                        builder.OpenElement(139, "img");
                        // Only the first photo is used as the card image, with the child's name as
                        // alt text.
                        builder.AddAttribute(140, "src", child.Photos[0]);
                        builder.AddAttribute(141, "class", "w-full h-full object-cover group-hover:scale-110 transition-transform duration-700");
                        builder.AddAttribute(142, "alt", child.Translations.GetName());
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.AddMarkupContent(143, "<div class=\"w-full h-full flex items-center justify-center text-gray-200\"><svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-12 w-12\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"1\" d=\"M4 16l4.586-4.586a2 2 0 012.828 0L16 16m-2-2l1.586-1.586a2 2 0 012.828 0L20 14m-6-6h.01M6 20h12a2 2 0 002-2V6a2 2 0 00-2-2H6a2 2 0 00-2 2v12a2 2 0 002 2z\"></path></svg></div>");
                    }
                    builder.CloseElement();
                    builder.AddMarkupContent(144, "\n                                ");

                    builder.OpenElement(145, "div");
                    builder.AddAttribute(146, "class", "p-6 flex flex-col gap-4 flex-1");
                    builder.OpenElement(147, "div");
                    builder.AddAttribute(148, "class", "flex-1");
                    builder.OpenElement(149, "h4");
                    builder.AddAttribute(150, "class", "font-bold text-lg text-gray-900 group-hover:text-primary transition-colors truncate");
                    builder.AddContent(151, child.Translations.GetName());
                    builder.CloseElement();
                    builder.AddMarkupContent(152, "\n                                        ");
                    builder.OpenElement(153, "p");
                    builder.AddAttribute(154, "class", "text-sm text-gray-500 line-clamp-2 leading-relaxed mt-2");
                    builder.AddContent(155, child.Translations.GetDescription());
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(156, "\n\n                                    ");

                    builder.OpenElement(157, "a");
                    // Links to this same route with the child's id, so following it updates Id and
                    // triggers a new fetch in OnParametersSetAsync.
                    builder.AddAttribute(158, "href", $"/product/{child.Id}");
                    builder.AddAttribute(159, "class", "btn btn-primary btn-sm rounded-xl w-full gap-2 shadow-lg shadow-primary/10");
                    builder.AddContent(160, Loc["View_Details"].Value);
                    builder.AddMarkupContent(161, "\n                                        ");
                    builder.AddMarkupContent(162, "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-4 w-4\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M14 5l7 7m0 0l-7 7m7-7H3\"></path></svg>");
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.CloseElement();
                }
                // Closes the card grid; the next two CloseElement calls close the inner column and
                // the bundle section wrapper.
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }
        }

        // Closes the outer container opened at the start, which every one of the three states is
        // rendered inside.
        builder.CloseElement();
    }
}
