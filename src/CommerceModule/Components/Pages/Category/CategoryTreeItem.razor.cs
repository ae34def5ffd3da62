/*
 * Renders one category as a card with its first photo or a placeholder icon, its translated name,
 * a bundle label, and either an edit button (admin mode) or a Visit link. When the item is
 * expanded, it renders a CategoryTreeItem for each child category, so the tree is built by
 * recursion. Each instance keeps its own expansion state in _expanded, which the chevron button
 * flips; that button only appears when the category has children. OnEdit and IsAdmin are passed
 * unchanged to every child, so an edit click at any depth reaches the handler given to the root
 * item.
 */
using Commerce.Contracts.DTOs;
using Common;
using Generic.Contracts.Generics;
using CommerceModule.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace CommerceModule.Components.Pages.Category;

public class CategoryTreeItem : ComponentBase
{
    private const string EmptyImageSvg = "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-5 w-5\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M4 16l4.586-4.586a2 2 0 012.828 0L16 16m-2-2l1.586-1.586a2 2 0 012.828 0L20 14m-6-6h.01M6 20h12a2 2 0 002-2V6a2 2 0 00-2-2H6a2 2 0 00-2 2v12a2 2 0 002 2z\"></path></svg>";
    private const string EditSvg = "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-3.5 w-3.5\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M15.232 5.232l3.536 3.536m-2.036-5.036a2.5 2.5 0 113.536 3.536L6.5 21.036H3v-3.572L16.732 3.732z\"></path></svg>";
    private const string ChevronSvg = "<svg xmlns=\"http://www.w3.org/2000/svg\" class=\"h-4 w-4\" fill=\"none\" viewBox=\"0 0 24 24\" stroke=\"currentColor\"><path stroke-linecap=\"round\" stroke-linejoin=\"round\" stroke-width=\"2\" d=\"M9 5l7 7-7 7\"></path></svg>";

    [Inject]
    private IStringLocalizer<SharedRes> Loc { get; set; } = null!;
    /// <summary>
    /// Defaults to an empty CategoryVM, so the render code has an object to read before a parent
    /// supplies one; Photos and ChildCategories are still guarded against null.
    /// </summary>
    [Parameter] public CategoryVM Category { get; set; } = new();
    [Parameter] public EventCallback<CategoryVM> OnEdit { get; set; }
    /// <summary>
    /// Defaults to true, so an item rendered without this parameter shows the edit button instead
    /// of the Visit link.
    /// </summary>
    [Parameter] public bool IsAdmin { get; set; } = true;

    /// <summary>
    /// Only flips the flag; the event callback created for the chevron button makes Blazor
    /// re-render afterwards, which adds or removes the child list and the rotate-90 class.
    /// </summary>
    private void ToggleExpand() => _expanded = !_expanded;
    /// <summary>
    /// Per-instance state that starts collapsed; each node keeps its own value, and it is not a
    /// parameter, so parameter updates from the parent do not touch it.
    /// </summary>
    private bool _expanded = false;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null ChildCategories counts as having no children, so a null list and an empty list
        // both give false, which hides the chevron and the subcategory list.
        bool hasChildren = Category.ChildCategories?.Any() ?? false;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "category-tree-node mb-2");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex items-center gap-3 bg-base-100 hover:bg-base-200 border border-base-300 rounded-xl p-2 transition-all shadow-sm group flex-shrink-0 w-80");

        // Picture
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "w-10 h-10 rounded-lg bg-base-300 flex-shrink-0 overflow-hidden shadow-inner");
        // Only the first photo is shown; a null or empty Photos list falls back to the inline
        // placeholder icon.
        if (Category.Photos?.Any() ?? false)
        {
            builder.OpenElement(6, "img");
            builder.AddAttribute(7, "src", Category.Photos[0]);
            builder.AddAttribute(8, "alt", Category.Translations.GetName());
            builder.AddAttribute(9, "class", "w-full h-full object-cover");
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(10, "<div class=\"flex items-center justify-center h-full opacity-20\">" + EmptyImageSvg + "</div>");
        }
        builder.CloseElement();
        builder.AddMarkupContent(11, "\n\n        \n        ");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "flex-grow flex items-center justify-between");

        // Name and bundle marker
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "flex flex-col");
        builder.OpenElement(16, "span");
        builder.AddAttribute(17, "class", "font-bold text-sm text-base-content tracking-tight");
        builder.AddContent(18, Category.Translations.GetName());
        builder.CloseElement();
        if (Category.IsBundle)
        {
            builder.AddMarkupContent(19, "<span class=\"text-[9px] uppercase font-black text-primary tracking-widest leading-none\">Bundle</span>");
        }
        builder.CloseElement();
        builder.AddMarkupContent(20, "\n\n            \n            ");

        // Actions
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "flex items-center gap-1");
        if (IsAdmin)
        {
            builder.OpenElement(23, "button");
            builder.AddAttribute(24, "type", "button");
            // The lambda captures this item's Category, so the parent's handler receives the exact
            // view model of the clicked node.
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEdit.InvokeAsync(Category)));
            builder.AddAttribute(26, "class", "btn btn-ghost btn-xs btn-circle opacity-0 group-hover:opacity-100 transition-opacity");
            builder.AddMarkupContent(27, EditSvg);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(28, "a");
            // In non-admin mode the link opens the shop page filtered by this category's Id.
            builder.AddAttribute(29, "href", $"/shop?categoryId={Category.Id}");
            builder.AddAttribute(30, "class", "btn btn-primary btn-xs rounded-lg group-hover:shadow-md transition-all");
            builder.AddMarkupContent(31, "\n                        Visit\n                    ");
            builder.CloseElement();
        }

        if (hasChildren)
        {
            builder.OpenElement(32, "button");
            builder.AddAttribute(33, "type", "button");
            builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleExpand));
            // rotate-90 is appended only while _expanded is true, which turns the chevron to show
            // the open state.
            builder.AddAttribute(35, "class", "btn btn-ghost btn-xs btn-circle transition-transform duration-300 " + (_expanded ? "rotate-90" : ""));
            builder.AddMarkupContent(36, ChevronSvg);
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(37, "<div class=\"w-6 h-6\"></div>");
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        // Subcategories
        if (_expanded && hasChildren)
        {
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "ml-10 mt-2 border-l-2 border-base-300 pl-4 animate-in slide-in-from-left-2 duration-200");
            // Each child is a full CategoryTreeItem with its own chevron and state, so nesting
            // repeats to whatever depth the data has.
            foreach (var child in Category.ChildCategories)
            {
                builder.OpenComponent<CategoryTreeItem>(40);
                builder.AddComponentParameter(41, "Category", child);
                // Wrapping OnEdit again with this component as receiver forwards the same
                // delegate, so an edit from a grandchild still reaches the root handler; IsAdmin
                // is copied down the same way.
                builder.AddComponentParameter(42, "OnEdit", EventCallback.Factory.Create<CategoryVM>(this, OnEdit));
                builder.AddComponentParameter(43, "IsAdmin", IsAdmin);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
