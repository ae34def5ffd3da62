using AngleSharp.Dom;
using Bunit;
using CommerceApi;
using CommerceModule.Services;
using LayoutLib.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace CommerceModule.Tests;

// Renders the pages with the program's own services (AddCommerceModule), their HTTP going to the back-end stand-in
// hosted in-process; each test gets a fresh copy of the seed data.
public abstract class PageTest : BunitContext
{
    /// <summary>
    /// These ids must match those in the seed.json the Store loads.
    /// </summary>
    protected static readonly Guid Electronics = Guid.Parse("c0000000-0000-0000-0000-000000000001");
    protected static readonly Guid Phones = Guid.Parse("c0000000-0000-0000-0000-000000000002");
    protected static readonly Guid BundleCategory = Guid.Parse("c0000000-0000-0000-0000-000000000007");
    protected static readonly Guid PixelPhone = Guid.Parse("a0000000-0000-0000-0000-000000000001");
    protected static readonly Guid WorkFromHomeKit = Guid.Parse("a0000000-0000-0000-0000-000000000011");
    protected static readonly Guid CampingStarter = Guid.Parse("a0000000-0000-0000-0000-000000000012");

    protected readonly WebApplicationFactory<Store> Api = new();

    protected PageTest()
    {
        // Loads cross the in-process HTTP pipeline, so waits get more time. Unplanned JS calls
        // return default values instead of failing.
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddCommerceModule(new Uri("http://localhost/"));
        // Every factory-made HttpClient sends through the TestServer's handler, so no request
        // leaves the process.
        Services.ConfigureHttpClientDefaults(http => http.ConfigurePrimaryHttpMessageHandler(() => Api.Server.CreateHandler()));
    }

    protected Store Data => Api.Services.GetRequiredService<Store>();
    protected NavigationManager Nav => Services.GetRequiredService<NavigationManager>();
    protected ShopStateService ShopState => Services.GetRequiredService<ShopStateService>();

    protected IRenderedComponent<AdminLayout> RenderAdmin<TPage>(string? id = null) where TPage : IComponent =>
        Render<AdminLayout>(p => p.Add(l => l.Body, b =>
        {
            b.OpenComponent<TPage>(0);
            if (id != null) b.AddComponentParameter(1, "Id", id);
            b.CloseComponent();
        }));

    // Finds and fires in one step on the renderer's thread: a render from a load that ends in between would leave a found element stale.
    protected static void Act<T>(IRenderedComponent<T> cut, Action interaction) where T : IComponent =>
        cut.InvokeAsync(interaction).GetAwaiter().GetResult();

    protected static List<string> Texts<T>(IRenderedComponent<T> cut, string selector) where T : IComponent =>
        [.. cut.FindAll(selector).Select(e => e.TextContent.Trim())];

    /// <summary>
    /// Each toast reads as its CSS classes, a colon and its message. Several are joined by |, and
    /// none gives an empty string.
    /// </summary>
    protected static string Toasts(IRenderedComponent<AdminLayout> admin) =>
        string.Join("|", admin.FindAll(".toast .alert").Select(a => a.ClassName + ":" + a.QuerySelector("span")!.TextContent));

    /// <summary>
    /// Matches by substring and takes the first hit, so a short text such as 2 can match any button
    /// containing it.
    /// </summary>
    protected static IElement Button<T>(IRenderedComponent<T> cut, string text) where T : IComponent =>
        cut.FindAll("button").First(b => b.TextContent.Contains(text));

    protected override void Dispose(bool disposing)
    {
        Api.Dispose();
        base.Dispose(disposing);
    }
}
