/*
 * Renders one product as a shop card by writing Blazor render-tree frames by hand: an image header
 * with an optional bundle ribbon, a body with category, item count, translated name and
 * description, a price row, and a footer with two links. Everything is read from the Product
 * parameter on each render, and nothing is drawn when it is null. The shown price and the
 * struck-through original come from Price and Discount, and the link labels come from the injected
 * string localizer. Each OpenElement is matched by a later CloseElement, so the nesting of the
 * emitted HTML follows the order of these calls.
 */
using System.Linq;
using Commerce.Contracts.DTOs;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components.Rendering;
using CommerceModule.Extensions;
namespace CommerceModule.Components.Pages.Shop.Components{

    public class ProductComp : ComponentBase
    {
        /// <summary>
        /// Supplied by the parent and may be null, which the render method treats as nothing to
        /// show.
        /// </summary>
        [Parameter] public ProductVM Product { get; set; }

        /// <summary>
        /// Set by dependency injection before the component renders; the null-forgiving default
        /// only silences the nullable warning.
        /// </summary>
        [Inject] private IStringLocalizer<SharedRes> Loc { get; set; } = null!;

        /// <summary>
        /// Sequence numbers are fixed per call site rather than counted at runtime, so skipped
        /// branches leave gaps and the renderer can still match frames between renders; they must
        /// stay unique literals.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // With no product the tree stays empty, so not even the outer card element is emitted.
            if(Product is null)
                return;
            else
            {
                __builder.OpenElement(0, "div");
                // Bundles get a primary-coloured border, a tinted shadow and a slight enlargement;
                // other products get a plain grey border, and the remaining classes are shared.
                __builder.AddAttribute(1, "class", ("group relative flex flex-col h-full bg-white border " + (Product.IsBundle ? "border-primary/40 shadow-xl shadow-primary/5 scale-[1.02]" : "border-gray-200") + " shadow-sm rounded-xl dark:bg-neutral-900 dark:border-neutral-700 dark:shadow-neutral-700/70 transition-all duration-300 hover:shadow-2xl"));
                __builder.OpenElement(2, "div");
                __builder.AddAttribute(3, "class", "relative flex items-end overflow-hidden bg-cover rounded-t-xl h-52");
                // A null or an empty Photos list makes the comparison with true fail, so either
                // falls back to a fixed placeholder image; otherwise the first photo becomes the
                // CSS background.
                __builder.AddAttribute(4, "style", ("background-image:url(\'" + (Product.Photos?.Any() == true ? Product.Photos[0] : "https://via.placeholder.com/400x300?text=No+Image") + "\')"));
                // The bundle ribbon and value-pack label sit inside the image container, so they
                // must be added before its CloseElement below.
                if (Product.IsBundle)
                {
                    __builder.AddMarkupContent(5, "<div class=\"absolute top-3 right-3 px-3 py-1.5 rounded-xl backdrop-blur-md bg-primary/20 border border-primary/30 shadow-lg animate-pulse\"><span class=\"text-[10px] font-black tracking-widest text-primary uppercase flex items-center gap-1.5\"><svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-3 w-3\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"3\" d=\"M20 7l-8-4-8 4m16 0l-8 4m8-4v10l-8 4m0-10L4 7m8 4v10M4 7v10l8 4\"></path></svg>\n          Bundle\n        </span></div>");
                    __builder.AddMarkupContent(6, "<div class=\"absolute bottom-3 left-3 px-2 py-1 rounded-lg backdrop-blur-md bg-black/40 border border-white/10\"><span class=\"text-[9px] font-bold text-white/90 uppercase tracking-tighter\">Value Pack</span></div>");
                }
                __builder.CloseElement();
                __builder.AddMarkupContent(7, "\n\n  ");
                __builder.OpenElement(8, "div");
                __builder.AddAttribute(9, "class", "p-4 md:p-6");
                __builder.OpenElement(10, "div");
                __builder.AddAttribute(11, "class", "flex items-center justify-between mb-2");
                __builder.OpenElement(12, "span");
                __builder.AddAttribute(13, "class", "text-[10px] font-black uppercase text-primary/60 tracking-wider");
                __builder.AddContent(14, Product.CategoryName);
                __builder.CloseElement();
                // A null ChildProducts makes the lifted comparison false, so the count badge
                // appears only for bundles with at least one child, e.g. three children render "3
                // Items".
                if (Product.IsBundle == true && Product.ChildProducts?.Count > 0)
                {
                    __builder.OpenElement(15, "div");
                    __builder.AddAttribute(16, "class", "badge badge-ghost badge-sm font-bold opacity-50");
                    __builder.AddContent(17, Product.ChildProducts.Count);
                    __builder.AddContent(18, " Items");
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.AddMarkupContent(19, "\n\n    ");
                __builder.OpenElement(20, "h3");
                __builder.AddAttribute(21, "class", "text-xl font-bold text-gray-800 dark:text-neutral-300 group-hover:text-primary transition-colors");
                __builder.AddContent(22, Product.Translations.GetName());
                __builder.CloseElement();
                __builder.AddMarkupContent(23, "\n\n    ");
                __builder.OpenElement(24, "p");
                __builder.AddAttribute(25, "class", "mt-3 text-sm text-gray-500 dark:text-neutral-500 line-clamp-2 leading-relaxed");
                __builder.AddContent(26, Product.Translations.GetDescription());
                __builder.CloseElement();
                __builder.AddMarkupContent(27, "\n\n    ");
                __builder.OpenElement(28, "div");
                __builder.AddAttribute(29, "class", "mt-4 flex items-center gap-2");
                __builder.OpenElement(30, "span");
                __builder.AddAttribute(31, "class", "text-2xl font-black text-gray-900 dark:text-white");
                // The price is scaled by one minus the discount over 100, with a missing discount
                // counted as zero so the price is unchanged; a null Price makes the lifted
                // multiplication null and no text is written. The "C" format follows the current
                // culture.
                __builder.AddContent(32, (Product.Price * (1 - Product.Discount.GetValueOrDefault() / 100))?.ToString("C"));
                __builder.CloseElement();
                // A null discount compares as false, so the crossed-out original price appears
                // only for a positive discount.
                if (Product.Discount > 0)
                {
                    __builder.OpenElement(33, "span");
                    __builder.AddAttribute(34, "class", "text-xs font-bold text-error line-through opacity-50");
                    __builder.AddContent(35, Product.Price?.ToString("C"));
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(36, "\n\n  ");
                __builder.OpenElement(37, "div");
                __builder.AddAttribute(38, "class", "mt-auto flex border-t border-gray-200 divide-x divide-gray-200 dark:border-neutral-700 dark:divide-neutral-700 bg-gray-50/50 dark:bg-neutral-800/50 rounded-b-xl");
                __builder.OpenElement(39, "a");
                __builder.AddAttribute(40, "class", "w-full py-3 px-4 inline-flex justify-center items-center gap-x-2 text-sm font-bold bg-transparent text-gray-800 hover:bg-white dark:text-white dark:hover:bg-neutral-800 transition-all rounded-es-xl");
                __builder.AddAttribute(41, "href", ("/product/" + Product.Id));
                // Link labels are looked up by key in the shared resources rather than written as
                // literals.
                __builder.AddContent(42, Loc["View"]);
                __builder.CloseElement();
                __builder.AddMarkupContent(43, "\n    ");
                __builder.OpenElement(44, "a");
                __builder.AddAttribute(45, "class", "w-full py-3 px-4 inline-flex justify-center items-center gap-x-2 text-sm font-bold bg-transparent text-gray-800 hover:bg-white dark:text-white dark:hover:bg-neutral-800 transition-all rounded-ee-xl");
                __builder.AddAttribute(46, "href", "#");
                __builder.AddContent(47, Loc["Contact_Us"]);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }
    }
}
