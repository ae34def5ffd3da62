/*
 * Registers on the container what the commerce pages inject. That covers localization and local
 * storage, typed HTTP clients for products and categories plus a named client for Media (all on
 * the same API base address), the scoped toast service, and the FluentValidation validators for
 * categories and products.
 */
using Blazored.LocalStorage;
using Commerce.Contracts.DTOs;
using CommerceModule.Services;
using CommerceModule.Validators;
using Common.Services;
using ECommerce.Services;
using FluentValidation;
using Generic.Media.Components;
using LayoutLib.Services;

namespace CommerceModule;

// What the pages inject, joined once: Program.cs calls it, and so do the tests.
public static class CommerceServices
{
    public static IServiceCollection AddCommerceModule(this IServiceCollection services, Uri apiBaseUrl)
    {
        services.AddLocalization();
        services.AddBlazoredLocalStorage();
        services.AddScoped<ShopStateService>();

        services.AddHttpClient<ProductAPIConsumer>(client => client.BaseAddress = apiBaseUrl);
        services.AddHttpClient<CategoryAPIConsumer>(client => client.BaseAddress = apiBaseUrl);
        services.AddHttpClient(nameof(Media), client => client.BaseAddress = apiBaseUrl);
        // Lets anything that injects a plain HttpClient, such as Media, get the named client with
        // the API base address.
        services.AddScoped(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient(nameof(Media)));

        services.AddScoped<ToastService>();
        // The interface resolves to the same scoped ToastService instance, so toasts raised
        // through IToastService land in the list that the layout reads.
        services.AddScoped<IToastService>(sp => sp.GetRequiredService<ToastService>());
        services.AddScoped<IValidator<CategoryVM>, CategoryValidator>();
        services.AddScoped<IValidator<ProductVM>, ProductValidator>();
        return services;
    }
}
