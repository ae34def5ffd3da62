/*
 * Shop page that loads the whole category tree once on initialization for display. _loading is
 * true while the request runs.
 */
using Blazored.FluentValidation;
using Blazored.LocalStorage;
using CommerceModule.Services;
using CommerceModule.Validators;
using Commerce.Contracts.DTOs;
using Common;
using ECommerce.Services;
using Generic.Contracts.Generics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace CommerceModule.Components.Pages.Shop;

public partial class ViewCategories
{
    List<CategoryVM> categories = new();
    private bool _loading = false;
    [Inject] private CategoryAPIConsumer categoryService { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedRes> Loc { get; set; } = default!;
    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        try
        {
            // A single request returns the nested tree through ChildCategories. A null body yields
            // an empty list.
            categories = await categoryService.FetchCategoryTree();
        }
        finally
        {
            // Clears the flag even when the fetch throws. The exception still propagates.
            _loading = false;
        }
    }
}
