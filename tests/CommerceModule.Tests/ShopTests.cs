using Bunit;
using CommerceModule.Components;
using CommerceModule.Components.Pages;
using CommerceModule.Components.Pages.Category;
using CommerceModule.Components.Pages.Shop;
using CommerceModule.Components.Pages.Shop.Components;
using Common.Common;
using Generic.ImageViewer;
using ShopCategories = CommerceModule.Components.Pages.Shop.ViewCategories;

namespace CommerceModule.Tests;

public class ShopTests : PageTest
{
    [Fact]
    public void Home_shows_the_carousel_bundles_categories_and_products()
    {
        var home = Render<Home>();

        // Three product cards and four category cards are expected, with the two bundles' headings
        // in any order.
        home.WaitForAssertion(() => Assert.Equal(3, home.FindComponents<ProductComp>().Count));
        Assert.Equal("Welcome to Our Shop", home.FindComponent<Carousal>().Find("h1").TextContent);
        Assert.Equal(["Camping Starter", "Work From Home Kit"], Texts(home, "h2.capitalize").Order());
        Assert.Equal(4, home.FindComponents<CategoryComp>().Count);
    }

    [Fact]
    public void Shop_lists_the_products_and_searches_by_name()
    {
        var shop = Render<Shop>();
        shop.WaitForAssertion(() => Assert.Equal(12, shop.FindComponents<ProductComp>().Count));
        // An empty select value means no bundle filter.
        Assert.Equal("", shop.Find("select").GetAttribute("value"));

        // Upper-case text still finds both laptops, since the back end compares names
        // case-insensitively.
        Act(shop, () => shop.Find("input[placeholder='Search products...']").Change("LAPTOP"));
        Act(shop, () => shop.Find("form").Submit());

        shop.WaitForAssertion(() => Assert.Equal(["Air Laptop", "Pro Laptop"], Texts(shop, "h3")));
        // Formatting the expected values with C keeps them in step with the current culture.
        // 1019.15 is 1199 less 15%, and 2279.05 is 2399 less 5%.
        Assert.Equal([1019.15.ToString("C"), 2279.05.ToString("C")], Texts(shop, "span.text-2xl"));
        Assert.Equal([1199.0.ToString("C"), 2399.0.ToString("C")], Texts(shop, "span.line-through"));
    }

    /// <summary>
    /// Each case sets one filter and submits. The back end keeps list prices at or below Max Price
    /// and discounts at or above Min Discount; it compares the list price, not the discounted one.
    /// </summary>
    [Theory]
    [InlineData("select", "true", "Work From Home Kit,Camping Starter")]
    [InlineData("select", "false", "Pixel Phone,Galaxy Mini,Air Laptop,Pro Laptop,Wireless Headphones,Cast Iron Pan,Stock Pot,Desk Lamp,Two-Person Tent,Trail Backpack")]
    [InlineData("input[placeholder='Max Price']", "45", "Desk Lamp")]
    [InlineData("input[placeholder='Min Discount']", "20", "Wireless Headphones,Stock Pot")]
    public void Shop_filters_narrow_the_products(string field, string value, string expected)
    {
        var shop = Render<Shop>();
        shop.WaitForAssertion(() => Assert.Equal(12, shop.FindComponents<ProductComp>().Count));

        Act(shop, () => shop.Find(field).Change(value));
        Act(shop, () => shop.Find("form").Submit());

        shop.WaitForAssertion(() => Assert.Equal(expected.Split(','), Texts(shop, "h3")));
    }

    [Fact]
    public async Task Shop_query_preselects_a_category_with_its_subcategories_and_the_bundles()
    {
        // The query is set before rendering, so the page reads it on first load. Electronics also
        // brings in its subcategories' products, because the back end filters on the category and
        // all its descendants.
        Nav.NavigateTo($"/shop?CategoryId={Electronics}");
        var byCategory = Render<Shop>();
        byCategory.WaitForAssertion(() => Assert.Equal(
            ["Pixel Phone", "Galaxy Mini", "Air Laptop", "Pro Laptop", "Wireless Headphones"], Texts(byCategory, "h3")));
        byCategory.WaitForAssertion(() => Assert.Equal("Electronics", byCategory.FindComponent<CategoryTreeSelect>().Find("button span").TextContent));
        // Navigating to plain /shop while the page is rendered is expected to drop the category
        // filter and show all twelve products.
        Nav.NavigateTo("/shop");
        byCategory.WaitForAssertion(() => Assert.Equal(12, byCategory.FindComponents<ProductComp>().Count));

        // The first Shop is disposed so only the fresh one reacts to the bundle query.
        await DisposeComponentsAsync();
        Nav.NavigateTo("/shop?IsBundle=true");
        var bundles = Render<Shop>();
        bundles.WaitForAssertion(() => Assert.Equal(["Work From Home Kit", "Camping Starter"], Texts(bundles, "h3")));
    }

    [Fact]
    public void Category_tree_expands_and_visits_the_shop()
    {
        var tree = Render<ShopCategories>();
        tree.WaitForAssertion(() => Assert.Equal(4, tree.FindComponents<CategoryTreeItem>().Count));

        var electronics = tree.FindComponents<CategoryTreeItem>().Single(i => i.Instance.Category.Id == Electronics);
        // The link opens the shop filtered by the category, while the button only expands the
        // item.
        Assert.Equal($"/shop?categoryId={Electronics}", electronics.Find("a").GetAttribute("href"));
        Act(electronics, () => electronics.Find("button").Click());

        electronics.WaitForAssertion(() => Assert.Equal(["Electronics", "Phones", "Laptops"], Texts(electronics, "span.font-bold")));
    }

    [Fact]
    public void Category_cards_remember_the_category_and_open_the_shop()
    {
        var page = Render<ViewCategory>(p => p.Add(c => c.Id, Electronics.ToString()));
        page.WaitForAssertion(() => Assert.Equal(2, page.FindComponents<CategoryComp>().Count));

        // Clicking a child card both remembers the category in ShopStateService and opens the
        // filtered shop.
        Act(page, () => page.FindComponents<CategoryComp>().Single(c => c.Instance.Category.Id == Phones).Find("button").Click());

        page.WaitForAssertion(() => Assert.Equal($"http://localhost/shop?categoryId={Phones}", Nav.Uri));
        Assert.Equal(Phones, ShopState.CategoryId);

        // A bundle category's card adds IsBundle=true to the shop link.
        var bundleCard = Render<CategoryComp>(p => p.Add(c => c.Category, Data.GetCategory(BundleCategory)));
        Act(bundleCard, () => bundleCard.Find("button").Click());
        bundleCard.WaitForAssertion(() => Assert.Equal($"http://localhost/shop?categoryId={BundleCategory}&IsBundle=true", Nav.Uri));
    }

    [Fact]
    public void Product_page_shows_the_product_and_toggles_the_favourite()
    {
        var page = Render<ProductPage>(p => p.Add(x => x.Id, PixelPhone));
        page.WaitForAssertion(() => Assert.Equal("Pixel Phone", page.Find("h1").TextContent));
        // 629.1 is 699 less the 10% discount.
        Assert.Equal("629.1 $", page.Find("span.text-3xl").TextContent.Trim());
        Assert.Equal("699 $", page.Find("span.line-through").TextContent);
        Assert.Equal("-10%", page.Find("span.bg-green-500").TextContent.Trim());
        Assert.Equal("Phones", page.Find("span.rounded-full").TextContent);
        Assert.Equal(2, page.FindComponent<ImageViewer>().FindAll("img").Count);

        Act(page, () => Button(page, "Technical Details").Click());
        page.WaitForAssertion(() => Assert.Equal(["Screen", "Storage"], Texts(page, "dt")));

        Act(page, () => Button(page, "Favorite").Click());
        page.WaitForAssertion(() => Assert.Contains("btn-error", Button(page, "Favorite").ClassName));
        // The favourite is kept by its id string in ShopStateService, and the button's style
        // follows it.
        Assert.True(ShopState.IsFavorite(PixelPhone.ToString()));
        Act(page, () => Button(page, "Favorite").Click());
        page.WaitForAssertion(() => Assert.Contains("btn-outline", Button(page, "Favorite").ClassName));
    }

    [Fact]
    public void Product_page_shows_a_bundles_contents_and_not_found_for_an_unknown_id()
    {
        var bundle = Render<ProductPage>(p => p.Add(x => x.Id, WorkFromHomeKit));
        bundle.WaitForAssertion(() => Assert.Equal(["Air Laptop", "Wireless Headphones", "Desk Lamp"], Texts(bundle, "h4")));
        Assert.Contains("3 Items", bundle.Markup);
        Assert.Equal("1187.12 $", bundle.Find("span.text-3xl").TextContent.Trim());

        // This changes the Store's own product, not a returned copy, so the next request sees no
        // discount.
        Data.Products.Single(p => p.Id == PixelPhone).Discount = null;
        var undiscounted = Render<ProductPage>(p => p.Add(x => x.Id, PixelPhone));
        undiscounted.WaitForAssertion(() => Assert.Equal("699 $", undiscounted.Find("span.text-3xl").TextContent.Trim()));
        Assert.Empty(undiscounted.FindAll("span.line-through"));

        // An unknown id gets a not-found answer from the back end, and the page shows its
        // not-found message.
        var unknown = Render<ProductPage>(p => p.Add(x => x.Id, Guid.NewGuid()));
        unknown.WaitForAssertion(() => Assert.Equal("Product not found", unknown.Find("h2").TextContent));
    }

    [Fact]
    public void Bundle_page_shows_the_deal_and_toggles_the_favourite()
    {
        var page = Render<ViewBundle>(p => p.Add(x => x.ProductId, CampingStarter.ToString()));
        page.WaitForAssertion(() => Assert.Equal("Camping Starter", page.Find("h1").TextContent));
        Assert.Equal(["Two-Person Tent", "Trail Backpack", "Cast Iron Pan"], Texts(page, "li"));
        Assert.Equal("$367.08", page.Find("span.text-red-600").TextContent.Trim());

        // The second button on the bundle page is the favourite toggle.
        Act(page, () => page.FindAll("button")[1].Click());

        page.WaitForAssertion(() => Assert.Contains("text-red-500", page.FindAll("button")[1].ClassName));
        Assert.True(ShopState.IsFavorite(CampingStarter.ToString()));
    }

    [Fact]
    public void Favourites_load_from_local_storage_when_the_app_starts()
    {
        // Stored favourites are a JSON array of ids under shop_favorites. Rendering Routes starts
        // the whole app at /product/{id}, so the favourite is loaded at start-up and the button
        // shows as set.
        JSInterop.Setup<string>("localStorage.getItem", "shop_favorites").SetResult($"[\"{PixelPhone}\"]");
        Nav.NavigateTo($"/product/{PixelPhone}");

        var app = Render<Routes>();

        app.WaitForAssertion(() => Assert.Contains("btn-error", Button(app, "Favorite").ClassName));
        Act(app, () => Button(app, "Favorite").Click());
        app.WaitForAssertion(() => Assert.Contains("btn-outline", Button(app, "Favorite").ClassName));
        // Removing the only favourite writes the key back with an empty JSON array.
        var saved = JSInterop.VerifyInvoke("localStorage.setItem").Arguments;
        Assert.Equal(["shop_favorites", "[]"], saved);
    }

    [Fact]
    public void Other_cards_render_the_product_and_category()
    {
        // These cards get the Store's answer directly, with no HTTP in between, so they render at
        // once and need no waiting.
        var product = Data.GetProduct(PixelPhone)!;
        var card5 = Render<ProductComp5>(p => p.Add(c => c.Product, product));
        Assert.Equal(["$699", "$629.1"], Texts(card5, "span.text-xs.line-through, span.text-2xl"));
        Assert.Equal(["Sale"], Texts(card5, "span.badge"));

        var card3 = Render<ProductComp3>(p => p.Add(c => c.Product, product));
        Assert.Equal("Slack API", card3.Find("span").TextContent.Trim());

        var category = Render<CategoryComp2>(p => p.Add(c => c.Category, Data.GetCategory(Phones)!));
        Assert.Equal(["Phones", "UI Kit"], [category.Find("h2").TextContent.Trim(), category.Find("p").TextContent.Trim()]);
    }
}
