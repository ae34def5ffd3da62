/*
 * Hosts the module as interactive server-rendered Razor components. It registers the commerce
 * services against the API base address from configuration, and applies request localization for
 * four cultures.
 */
using CommerceModule;
using CommerceModule.Components;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
// A missing ApiBaseUrl setting makes the Uri constructor throw at startup.
builder.Services.AddCommerceModule(new Uri(builder.Configuration["ApiBaseUrl"]!));

var app = builder.Build();

// The first entry serves as the default culture.
string[] cultures = ["en-US", "ar", "es", "de"];
app.UseRequestLocalization(options => options
    .SetDefaultCulture(cultures[0])
    .AddSupportedCultures(cultures)
    .AddSupportedUICultures(cultures));
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();

app.Run();
