using Bunit;
using CommerceModule.Components.Pages.Category;
using CommerceModule.Components.Pages.Product;
using Common.Common;
using CommerceModule.Extensions;
using AdminCategories = CommerceModule.Components.Pages.Category.ViewCategories;

namespace CommerceModule.Tests;

public class AdminTests : PageTest
{
    /// <summary>
    /// Delete buttons ask the browser to confirm. In the loose JS mode set by PageTest, an
    /// unplanned call answers false, so confirm is answered true here to let deletes go through.
    /// </summary>
    public AdminTests() => JSInterop.Setup<bool>("confirm", _ => true).SetResult(true);

    [Fact]
    public void Admin_categories_search_filter_clear_tree_and_delete()
    {
        var admin = RenderAdmin<AdminCategories>();
        admin.WaitForAssertion(() => Assert.Equal(7, admin.FindAll("tbody tr").Count));

        Act(admin, () =>
        {
            var search = admin.Find("input[placeholder='Search by name...']");
            search.Input("phone");
            search.KeyUp(Key.Enter);
        });
        // The back end matches the text case-insensitively inside any translation's name, so
        // "phone" leaves only Phones.
        admin.WaitForAssertion(() => Assert.Equal(["Phones"], Texts(admin, "td.font-medium")));
        // The bundle filter is added on top of the kept search text. No category is both a bundle
        // and named like phone, so only the empty-state cell is left.
        Act(admin, () => admin.Find("select").Change("true"));
        admin.WaitForAssertion(() => Assert.Equal("No categories found.", admin.Find("tbody td").TextContent));
        Act(admin, () => Button(admin, "Clear").Click());
        admin.WaitForAssertion(() => Assert.Equal(7, admin.FindAll("tbody tr").Count));

        // The first button in Outdoor's row deletes it. Toasts are read from AdminLayout as
        // class:message.
        Act(admin, () => admin.FindAll("tbody tr").Single(r => r.TextContent.Contains("Outdoor")).QuerySelector("button")!.Click());
        admin.WaitForAssertion(() => Assert.Equal(6, admin.FindAll("tbody tr").Count));
        Assert.Equal("alert alert-success shadow-lg:Category deleted successfully", Toasts(admin));

        Act(admin, () => Button(admin, "Tree").Click());
        admin.WaitForAssertion(() => Assert.Equal(3, admin.FindComponents<CategoryTreeItem>().Count));
        Act(admin, () => admin.FindComponents<CategoryTreeItem>()[0].Find("button").Click());
        admin.WaitForAssertion(() => Assert.Equal($"http://localhost/manage-category/{Electronics}", Nav.Uri));
    }

    [Fact]
    public void Admin_categories_search_button_starts_from_the_first_page()
    {
        // Four categories go straight into the Store before the page loads, making eleven. Page
        // one shows ten and page two only the last added, Extra 3, because the Store appends and
        // pages in list order.
        for (var i = 0; i < 4; i++)
            Data.AddCategory(new() { Translations = [new() { Language = "en", Info = new() { Name = $"Extra {i}" } }] });
        var admin = RenderAdmin<AdminCategories>();
        admin.WaitForAssertion(() => Assert.Equal(10, admin.FindAll("tbody tr").Count));
        Act(admin, () => Button(admin, "2").Click());
        admin.WaitForAssertion(() => Assert.Equal(["Extra 3"], Texts(admin, "td.font-medium")));

        Act(admin, () => admin.Find("input[placeholder='Search by name...']").Input("phone"));
        Act(admin, () => admin.Find("div.relative button").Click());
        // Phones is found only if the search restarts at page one: page two would skip (2 - 1) *
        // 10 = 10 items, leaving the single match off the page.
        admin.WaitForAssertion(() => Assert.Equal(["Phones"], Texts(admin, "td.font-medium")));
    }

    [Fact]
    public void Admin_products_search_clear_and_delete()
    {
        var admin = RenderAdmin<ViewProducts>();
        admin.WaitForAssertion(() => Assert.Equal(10, admin.FindAll("tbody tr").Count));

        Act(admin, () =>
        {
            var search = admin.Find("input[placeholder='Search by name...']");
            search.Input("pan");
            search.KeyUp(Key.Enter);
        });
        admin.WaitForAssertion(() => Assert.Equal(["Cast Iron Pan"], Texts(admin, "td.font-medium")));
        Act(admin, () => Button(admin, "Clear").Click());
        admin.WaitForAssertion(() => Assert.Equal(10, admin.FindAll("tbody tr").Count));

        // The first row is Pixel Phone, the first seed product. Checking the Store afterwards
        // proves the delete reached the back end, not just the table.
        Act(admin, () => admin.FindAll("tbody tr")[0].QuerySelector("button")!.Click());
        admin.WaitForAssertion(() => Assert.DoesNotContain("Pixel Phone", Texts(admin, "td.font-medium")));
        Assert.Equal("alert alert-success shadow-lg:Product deleted successfully", Toasts(admin));
        Assert.Null(Data.GetProduct(PixelPhone));
    }

    [Fact]
    public void Admin_products_page_through_and_a_refused_delete_shows_the_error()
    {
        var admin = RenderAdmin<ViewProducts>();
        admin.WaitForAssertion(() => Assert.Equal(10, admin.FindAll("tbody tr").Count));
        Assert.Equal(["«", "1", "2", "»"], Texts(admin.FindComponent<PaginationComp>(), "button"));

        Act(admin, () => Button(admin, "2").Click());
        admin.WaitForAssertion(() => Assert.Equal(["Work From Home Kit", "Camping Starter"], Texts(admin, "td.font-medium")));

        // Camping Starter is removed from the Store behind the page's back. Its row still shows,
        // but the delete call gets a not-found answer, which the page reports as an error toast.
        Data.DeleteProduct(CampingStarter);
        Act(admin, () => admin.FindAll("tbody tr")[1].QuerySelector("button")!.Click());
        admin.WaitForAssertion(() => Assert.Equal("alert alert-error shadow-lg:Failed to delete product", Toasts(admin)));

        Act(admin, () => admin.Find("input[placeholder='Search by name...']").Input("pan"));
        Act(admin, () => admin.Find("div.relative button").Click());
        admin.WaitForAssertion(() => Assert.Equal(["Cast Iron Pan"], Texts(admin, "td.font-medium")));
    }

    [Fact]
    public void Manage_category_saves_nothing_without_an_english_name_then_creates_the_category()
    {
        var admin = RenderAdmin<ManageCategory>();
        admin.WaitForAssertion(() => admin.Find("input.input-bordered"));

        // An empty submit shows the English-name error, posts nothing (still seven categories) and
        // raises no toast, which Toasts reports as an empty string.
        Act(admin, () => admin.Find("form").Submit());
        admin.WaitForAssertion(() => Assert.Equal("The English name is required.", admin.Find("div.text-error").TextContent));
        Assert.Equal(7, Data.Categories.Count);
        Assert.Equal("", Toasts(admin));

        Act(admin, () => admin.Find("input.input-bordered").Input("Garden"));
        Act(admin, () => Button(admin, "Deutsch").Click());
        // Waiting for Deutsch to turn primary makes sure the name box now edits the German
        // translation before typing into it.
        admin.WaitForAssertion(() => Assert.Contains("btn-primary", Button(admin, "Deutsch").ClassName));
        Act(admin, () => admin.Find("input.input-bordered").Input("Garten"));
        // The spec row goes to the German translation, which is why its key is later read from
        // translation index 3.
        Act(admin, () => Button(admin, "Add Spec").Click());
        Act(admin, () => admin.Find("input[placeholder='e.g. Series']").Change("Season"));
        Act(admin, () => admin.Find("input.toggle").Change(true));
        Act(admin, () => Button(admin, "Root Category").Click());
        // The parent list loads asynchronously, so the click on Outdoor is retried until the entry
        // exists.
        admin.WaitForAssertion(() => admin.FindAll("div.cursor-pointer").Single(d => d.TextContent.Contains("Outdoor")).Click());
        Act(admin, () => admin.Find("form").Submit());

        admin.WaitForAssertion(() => Assert.Equal("alert alert-success shadow-lg:Category created successfully!", Toasts(admin)));
        Assert.Empty(admin.FindAll("div.text-error"));
        Assert.Equal(8, Data.Categories.Count);
        var created = Data.Categories[^1];
        // Every language the page offers is saved in this order, with an empty name where nothing
        // was typed.
        Assert.Equal(["en:Garden", "ar:", "es:", "de:Garten"], created.Translations!.Select(t => $"{t.Language}:{t.Info.Name}"));
        Assert.Equal("Season", created.Translations![3].Info.TechnicalDetails!.Single().Key);
        Assert.True(created.IsBundle);
        // Outdoor sits at index 5 of the seed categories, so its id must be the new parent.
        Assert.Equal(Data.Categories[5].Id, created.ParentCategoryId);
        admin.WaitForAssertion(() => Assert.Equal("", admin.Find("input.input-bordered").GetAttribute("value")));
    }

    [Fact]
    public void Manage_category_opens_an_existing_category_and_saves_the_edit()
    {
        var admin = RenderAdmin<ManageCategory>(Phones.ToString());
        admin.WaitForAssertion(() => Assert.Equal("Phones", admin.Find("input.input-bordered").GetAttribute("value")));
        admin.WaitForAssertion(() => Assert.Equal("Electronics", admin.Find("button.select span").TextContent));

        Act(admin, () => admin.Find("input.input-bordered").Input("Mobile Phones"));
        Act(admin, () => admin.Find("form").Submit());

        admin.WaitForAssertion(() => Assert.Equal("alert alert-success shadow-lg:Category updated successfully!", Toasts(admin)));
        // The Store replaces the whole category on update. The unchanged parent below therefore
        // shows that the page sent back what it loaded, not only the edited name.
        Assert.Equal("Mobile Phones", Data.GetCategory(Phones)!.Translations![0].Info.Name);
        Assert.Equal(Electronics, Data.GetCategory(Phones)!.ParentCategoryId);
    }

    [Fact]
    public void Manage_product_creates_a_bundle_and_edits_a_product()
    {
        var admin = RenderAdmin<ManageProduct>();
        admin.WaitForAssertion(() => admin.Find("input.input-bordered"));
        Act(admin, () => admin.Find("form").Submit());
        admin.WaitForAssertion(() => Assert.Equal("The English name is required.", admin.Find("div.text-error").TextContent));
        Assert.Equal(12, Data.Products.Count);

        Act(admin, () => admin.Find("input.input-bordered").Input("Picnic Set"));
        Act(admin, () => admin.Find("input[placeholder='Price']").Change("80"));
        Act(admin, () => Button(admin, "Select Category").Click());
        admin.WaitForAssertion(() => admin.FindAll("div.cursor-pointer").Single(d => d.TextContent.Contains("Outdoor")).Click());
        Act(admin, () => admin.Find("input.toggle").Change(true));
        admin.WaitForAssertion(() => admin.FindAll("label").Single(l => l.TextContent.Contains("Stock Pot")).QuerySelector("input")!.Change(true));
        Act(admin, () => admin.FindAll("label").Single(l => l.TextContent.Contains("Desk Lamp")).QuerySelector("input")!.Change(true));
        Act(admin, () => admin.Find("form").Submit());

        admin.WaitForAssertion(() => Assert.Equal("alert alert-success shadow-lg:Product created successfully!", Toasts(admin)));
        Assert.Empty(admin.FindAll("div.text-error"));
        // GetProduct gives the Store's answer, which fills CategoryName from the category's
        // English name and resolves child products by id, so their names can be compared.
        var created = Data.GetProduct(Data.Products[^1].Id!.Value)!;
        Assert.Equal(["Picnic Set", "Outdoor", "80"], [created.Translations.GetName("en"), created.CategoryName!, $"{created.Price}"]);
        Assert.Equal(["Stock Pot", "Desk Lamp"], created.ChildProducts!.Select(c => c.Translations.GetName("en")));

        var edit = RenderAdmin<ManageProduct>(PixelPhone.ToString());
        edit.WaitForAssertion(() => Assert.Equal("Pixel Phone", edit.Find("input.input-bordered").GetAttribute("value")));
        Assert.Equal("699", edit.Find("input[placeholder='Price']").GetAttribute("value"));
        Act(edit, () => edit.Find("input[placeholder='Price']").Change("650"));
        Act(edit, () => edit.Find("form").Submit());

        edit.WaitForAssertion(() => Assert.Equal("alert alert-success shadow-lg:Product updated successfully!", Toasts(edit)));
        // The discount of 10 survives only because the page sends back what it loaded; the Store
        // replaces the whole product.
        Assert.Equal([650.0, 10.0], [Data.GetProduct(PixelPhone)!.Price!.Value, Data.GetProduct(PixelPhone)!.Discount!.Value]);
        Assert.Equal("Pixel Phone", Data.GetProduct(PixelPhone)!.Translations.GetName("en"));
    }
}
