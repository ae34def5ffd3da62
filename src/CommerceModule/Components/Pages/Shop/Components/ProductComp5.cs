/*
 * Renders one product as a shop card by writing Blazor render-tree frames by hand: a photo or an
 * inline placeholder icon, stacked bundle and sale badges, a category and code line, translated
 * name and description, a price block and a round arrow link to the product page. The price block
 * switches on a positive Discount, pairing the struck-through original Price with the result of
 * GetDiscountedPrice, which rounds to two decimals and returns zero when there is no price. Badge
 * text comes from the injected string localizer, while prices are shown behind a hard-coded dollar
 * sign.
 */
using System;
using System.Linq;
using Commerce.Contracts.DTOs;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using CommerceModule.Extensions;
namespace CommerceModule.Components.Pages.Shop.Components{

    public class ProductComp5 : ComponentBase
    {
        /// <summary>
        /// Starts as an empty ProductVM, so member access during rendering has an instance when the
        /// parent supplies no value.
        /// </summary>
        [Parameter] public ProductVM Product { get; set; } = new ProductVM();

        [Inject] private IStringLocalizer<SharedRes> Loc { get; set; } = null!;

        /// <summary>
        /// Sequence numbers are fixed per call site, so each branch of the photo choice and of the
        /// price choice uses its own numbers and the renderer can match frames across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "group relative flex flex-col h-full bg-base-100 border border-base-300 shadow-lg rounded-2xl overflow-hidden hover:shadow-2xl transition-all duration-500 transform hover:-translate-y-1");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "relative h-64 overflow-hidden bg-base-200");
            // Both a null and an empty Photos list fall through to the placeholder SVG; otherwise
            // the first photo is shown as an img whose alt text is the translated name.
            if (Product.Photos != null && Product.Photos.Any())
            {
                __builder.OpenElement(4, "img");
                __builder.AddAttribute(5, "src", Product.Photos[0]);
                __builder.AddAttribute(6, "class", "w-full h-full object-cover transition-transform duration-700 group-hover:scale-110");
                __builder.AddAttribute(7, "alt", Product.Translations.GetName());
                __builder.CloseElement();
            }
            else
            {
                __builder.AddMarkupContent(8, "<div class=\"flex items-center justify-center h-full bg-base-300\"><svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-16 w-16 opacity-20\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M4 16l4.586-4.586a2 2 0 012.828 0L16 16m-2-2l1.586-1.586a2 2 0 012.828 0L20 14m-6-6h.01M6 20h12a2 2 0 002-2V6a2 2 0 00-2-2H6a2 2 0 00-2 2v12a2 2 0 002 2z\"></path></svg></div>");
            }
            // The badge column is opened whatever the flags are, so an empty positioned div
            // remains when the product is neither a bundle nor discounted; a discounted bundle
            // gets both badges stacked vertically.
            __builder.OpenElement(9, "div");
            __builder.AddAttribute(10, "class", "absolute top-4 left-4 flex flex-col gap-2");
            if (Product.IsBundle)
            {
                __builder.OpenElement(11, "span");
                __builder.AddAttribute(12, "class", "badge badge-accent font-bold py-3 glass px-3 shadow-sm border-none uppercase text-[10px]");
                __builder.AddMarkupContent(13, "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-3 w-3 mr-1\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M20 7l-8-4-8 4m16 0l-8 4m8-4v10l-8 4m0-10L4 7m8 4v10M4 7v10l8 4\"></path></svg>\n                    ");
                __builder.AddContent(14, Loc["Bundle"]);
                __builder.CloseElement();
            }
            // A null Discount compares as false, so no Sale badge is added for it.
            if (Product.Discount > 0)
            {
                __builder.OpenElement(15, "span");
                __builder.AddAttribute(16, "class", "badge badge-error font-bold py-3 glass px-3 shadow-sm border-none uppercase text-[10px]");
                __builder.AddContent(17, Loc["Sale"]);
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(18, "\n\n    ");
            __builder.OpenElement(19, "div");
            __builder.AddAttribute(20, "class", "p-5 flex flex-col flex-grow");
            __builder.OpenElement(21, "div");
            __builder.AddAttribute(22, "class", "flex justify-between items-start mb-2");
            __builder.OpenElement(23, "span");
            __builder.AddAttribute(24, "class", "text-[10px] font-bold uppercase tracking-widest text-primary opacity-70");
            __builder.AddContent(25, Product.CategoryName);
            __builder.CloseElement();
            __builder.AddMarkupContent(26, "\n            ");
            __builder.OpenElement(27, "span");
            __builder.AddAttribute(28, "class", "text-[10px] font-medium text-base-content opacity-40");
            // Puts a hash sign before the code name; the leading newline is template whitespace
            // carried into the output.
            __builder.AddMarkupContent(29, "\n                #");
            __builder.AddContent(30, Product.CodeName);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(31, "\n\n        ");
            __builder.OpenElement(32, "h3");
            __builder.AddAttribute(33, "class", "text-xl font-bold text-base-content mb-2 line-clamp-1 group-hover:text-primary transition-colors");
            __builder.AddContent(34, Product.Translations.GetName());
            __builder.CloseElement();
            __builder.AddMarkupContent(35, "\n\n        ");
            __builder.OpenElement(36, "p");
            __builder.AddAttribute(37, "class", "text-sm text-base-content opacity-60 line-clamp-2 mb-4");
            __builder.AddContent(38, Product.Translations.GetDescription());
            __builder.CloseElement();
            __builder.AddMarkupContent(39, "\n\n        ");
            __builder.OpenElement(40, "div");
            __builder.AddAttribute(41, "class", "mt-auto pt-4 flex items-center justify-between");
            __builder.OpenElement(42, "div");
            __builder.AddAttribute(43, "class", "flex flex-col");
            // A positive discount shows the original price crossed out above the discounted one; a
            // zero, negative or null discount takes the single-price branch.
            if (Product.Discount > 0)
            {
                __builder.OpenElement(44, "span");
                __builder.AddAttribute(45, "class", "text-xs line-through opacity-40 font-medium");
                __builder.AddContent(46, "$");
                // Price is written as a raw nullable number without currency formatting; a null
                // Price adds no text, leaving the dollar sign alone.
                __builder.AddContent(47, Product.Price);
                __builder.CloseElement();
                __builder.AddMarkupContent(48, "\n                    ");
                __builder.OpenElement(49, "span");
                __builder.AddAttribute(50, "class", "text-2xl font-black text-primary");
                __builder.AddContent(51, "$");
                // Comes from GetDiscountedPrice, so a null Price shows here as 0 rather than
                // blank.
                __builder.AddContent(52, GetDiscountedPrice());
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenElement(53, "span");
                __builder.AddAttribute(54, "class", "text-2xl font-black text-base-content");
                __builder.AddContent(55, "$");
                __builder.AddContent(56, Product.Price);
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(57, "\n\n            ");
            __builder.OpenElement(58, "a");
            // The only link on the card is this arrow icon, which leads to the product detail
            // route for the Id.
            __builder.AddAttribute(59, "href", "/product/" + Product.Id);
            __builder.AddAttribute(60, "class", "btn btn-primary btn-circle btn-sm shadow-md transition-all duration-300 transform group-hover:scale-125");
            __builder.AddMarkupContent(61, "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-5 w-5\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M14 5l7 7m0 0l-7 7m7-7H3\"></path></svg>");
            __builder.CloseElement();
            // These three calls close the price row, the body and the outer card, in that order.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Applies Discount as a percentage off Price, with a missing discount counted as zero, and
        /// rounds the result to two decimal places; for example, a raw product of 33.3333 becomes
        /// 33.33. It is called only from the discounted branch, and a null Price returns 0 before
        /// Price.Value is read.
        /// </summary>
        private double GetDiscountedPrice()
        {
            if (!Product.Price.HasValue)
                return 0;

            var discount = Product.Discount.GetValueOrDefault();
            return Math.Round(Product.Price.Value * (1 - discount / 100), 2);
        }
    }
}
