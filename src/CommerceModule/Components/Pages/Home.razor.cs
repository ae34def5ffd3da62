/*
 * Renders the site's landing page at the root route: a carousel of localized slides, then sections
 * for bundles, categories and products, each followed by a "see more" link into the shop.
 * OnInitializedAsync fills the carousel list synchronously, then awaits three random fetches in
 * turn through the product and category API consumers, storing each result in a field.
 * BuildRenderTree reads only those fields, so the page first renders with the carousel and empty
 * sections, and renders again with all three lists once initialization finishes.
 */
using Commerce.Contracts.DTOs;
using CommerceModule.Components.Pages.Shop.Components;
using Common.Common;
using ECommerce.Services;
using Generic.Contracts.Generics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace CommerceModule.Components.Pages
{
    /// <summary>
    /// The empty route template makes this component the application's home page.
    /// </summary>
    [Route("/")]
    public class Home : ComponentBase
    {
        #region privates
        /// <summary>
        /// The null initializers only satisfy the compiler; Blazor sets injected properties before
        /// OnInitializedAsync runs.
        /// </summary>
        [Inject]
        CategoryAPIConsumer categoryService { get; set; } = null;
        [Inject]
        ProductAPIConsumer productService { get; set; } = null;
        [Inject]
        IStringLocalizer<SharedRes> Loc { get; set; } = null;
        /// <summary>
        /// These lists start empty so the render that happens before the fetches complete draws
        /// empty sections instead of hitting a null list.
        /// </summary>
        List<ProductVM> RandomProducts = new List<ProductVM>();
        List<ProductVM> RandomBundles = new List<ProductVM>();
        List<CategoryVM> RandomCategories = new List<CategoryVM>();
        /// <summary>
        /// Each entry is a slide heading paired with its image URL, and the whole list is passed to
        /// Carousal as its Data parameter.
        /// </summary>
        List<(string head, string img)> CarouselData = [];
        #endregion

        /// <summary>
        /// Shared by the Bundles and Categories headings. The Products heading uses its own h2
        /// classes instead.
        /// </summary>
        const string SectionHeadingClass = " font-semibold text-center capitalize dark:text-white text-white text-6xl";
        const string SeeMoreButtonClass = "btn btn-primary mx-auto";

        /// <summary>
        /// Sequence numbers are hard-coded per source position and stay the same on every render,
        /// which Blazor's diffing relies on. Loop bodies reuse one number per iteration, so new
        /// elements need new, unused numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Carousel
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "h-screen w-full");
            // The wrapping div is emitted even when there are no slides, so the full-screen area
            // is reserved either way.
            if (CarouselData != null && CarouselData.Any())
            {
                builder.OpenComponent<Carousal>(2);
                builder.AddComponentParameter(3, "Data", CarouselData);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(4, "\n\n\n\n");

            // Bundles
            builder.OpenElement(5, "section");
            builder.AddAttribute(6, "class", "flex flex-col container px-6 py-20 mx-auto gap-20 dark:bg-gray-900");
            builder.OpenElement(7, "h1");
            builder.AddAttribute(8, "class", SectionHeadingClass);
            builder.AddContent(9, Loc["Production_Lines"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(10, "\n\n    ");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "grid grid-cols-2 gap-5 flex-wrap overflow-x-scroll");
            // Renders every bundle returned, so the count is limited only by the PageSize of 4
            // requested in OnInitializedAsync.
            foreach (var bundle in RandomBundles)
            {
                builder.OpenComponent<BundleComp>(13);
                builder.AddComponentParameter(14, "Bundle", bundle);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n\n    ");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "flex flex-row w-full mx-auto ");
            builder.OpenElement(18, "a");
            // The IsBundle=true query string asks the shop page for bundles only, matching the
            // filter this section used.
            builder.AddAttribute(19, "href", "/shop?IsBundle=true");
            builder.AddAttribute(20, "class", SeeMoreButtonClass);
            builder.AddContent(21, Loc["See_More"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(22, "\n\n\n\n\n");

            // Categories
            builder.OpenElement(23, "section");
            builder.AddAttribute(24, "class", " flex flex-col container px-6 py-20 mx-auto gap-20 dark:bg-gray-900 ");
            builder.OpenElement(25, "h1");
            builder.AddAttribute(26, "class", SectionHeadingClass);
            builder.AddContent(27, Loc["Our_Categories"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(28, "\n\n    ");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "grid grid-cols-4 gap-3 xl:gap-12 lg:grid-cols-4");
            // Take(4) caps the grid at one row of four, even if the category fetch returns more
            // than its requested page size.
            foreach (var category in RandomCategories.Take(4))
            {
                builder.OpenComponent<CategoryComp>(31);
                builder.AddComponentParameter(32, "Category", category);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(33, "\n\n    ");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "flex flex-row w-full mx-auto ");
            builder.OpenElement(36, "a");
            builder.AddAttribute(37, "href", "/shop/categories");
            builder.AddAttribute(38, "class", SeeMoreButtonClass);
            builder.AddContent(39, Loc["See_More"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(40, "\n\n\n\n");

            // Products
            builder.OpenElement(41, "section");
            builder.AddAttribute(42, "class", "flex flex-col gap-1");
            builder.OpenElement(43, "h2");
            builder.AddAttribute(44, "class", "text-center text-5xl text-white ");
            builder.AddContent(45, Loc["Our_Products"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(46, "\n\n    ");
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "grid grid-cols-1 md:grid-cols-2 lg:grid-cols-3 justify-between gap-8 flex-wrap p-7 md:p-14 lg:p-20");
            // Take(3) limits this section to three cards, matching the PageSize of 3 used for the
            // product fetch.
            foreach (var product in RandomProducts.Take(3))
            {
                builder.OpenComponent<ProductComp>(49);
                builder.AddComponentParameter(50, "Product", product);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(51, "\n\n    ");
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "flex flex-row w-full text-center ");
            builder.OpenElement(54, "a");
            builder.AddAttribute(55, "href", "/shop");
            builder.AddAttribute(56, "class", SeeMoreButtonClass);
            builder.AddContent(57, Loc["See_More"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(58, "\n\n\n\n\n");

            // Hidden scrollbars
            builder.AddMarkupContent(59, "<style>\n    ::-webkit-scrollbar {\n        width: 0;\n    }\n\n    ::-webkit-scrollbar-track {\n        -webkit-box-shadow: inset 0 0 0px rgba(0, 0, 0, 0.3);\n    }\n\n    ::-webkit-scrollbar-thumb {\n        background-color: transparent;\n        outline: 1px solid transparent;\n    }\n</style>");
        }

        /// <summary>
        /// Blazor renders once when the first await yields and again when this method completes.
        /// The fetches run one after another, so the three sections fill together at the end.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // The slides are set before any await, so they already appear in the first render.
            // Each LocalizedString converts to its string value to fit the tuple.
            CarouselData = 
            [
                (Loc["Welcome_to_Our_Shop"], "https://img.daisyui.com/images/stock/photo-1507358522600-9f71e620c44e.webp"),
                (Loc["Best_Quality_Products"], "https://img.daisyui.com/images/stock/photo-1559181567-c3190ca9959b.webp"),
                (Loc["Amazing_Deals"], "https://img.daisyui.com/images/stock/photo-1601004890684-d8cbf643f5f2.webp"),
            ];
            (var result, _) = await productService.FetchProduct(new ProductFilter() { Random = true }, new Pagination(){ PageSize = 3, CurrentPage = 1});
            // Only the first element of the returned tuple is kept. The second element is
            // discarded, and the same applies to the two fetches below.
            RandomProducts = result;
            (var bundleResult, _) = await productService.FetchProduct(new ProductFilter() { IsBundle = true, Random = true }, new Pagination() { PageSize = 4, CurrentPage = 1});
            RandomBundles = bundleResult;
            (var catResult, _) = await categoryService.FetchCategory(new CategoryFilter(){ Random = true}, new Pagination() { CurrentPage = 1, PageSize = 4 });
            RandomCategories = catResult;
        }
    }
}
