/*
 * Loads one product when the page starts and keeps it in a field for the markup to render, using
 * injected services for data, localized text and shared shop state.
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
using System;
using System.Threading.Tasks;

namespace CommerceModule.Components.Pages.Shop;

public partial class ViewBundle
{
    [Inject] private NavigationManager nav { get; set; } = default!;
    [Parameter]
    public string? ProductId { get; set; }
    /// <summary>
    /// Starts as an empty ProductVM, so rendering before the fetch finishes never sees null.
    /// </summary>
    private ProductVM Product = new();
    [Inject] private ProductAPIConsumer ProductService { get; set; } = default!;
    [Inject] private IStringLocalizer<SharedRes> Loc { get; set; } = default!;
    [Inject] private ShopStateService ShopState { get; set; } = default!;
    /// <summary>
    /// Blazor runs this once per component instance, so a later change to ProductId does not reload
    /// the product.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        Product = await ProductService.GetProduct(ProductId);
    }
}
