using System.Globalization;
using Bunit;
using Commerce.Contracts.DTOs;
using CommerceModule.Extensions;
using Common.Common;
using Generic.Contracts.Generics;
using Generic.Media.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace CommerceModule.Tests;

public class PartsTests : PageTest
{
    private static CategoryTranslationVM Translation(string language, string name, params string[] specs) =>
        new() { Language = language, Info = new() { Name = name, TechnicalDetails = [.. specs.Select(k => new TechnicalDetailVM { Key = k })] } };

    [Fact]
    public void Translations_pick_the_language_then_english_then_any()
    {
        // Spanish has its own name. German's empty name and the missing French fall back to
        // English, and a list holding only Arabic falls back to that entry. Only Arabic has specs,
        // and the Spanish look-up is expected to yield its spec.
        List<CategoryTranslationVM> translations = [Translation("ar", "هاتف", "الشاشة"), Translation("en", "Phone"), Translation("es", "Teléfono"), Translation("de", "")];

        Assert.Equal("Teléfono", translations.GetName("es"));
        Assert.Equal("Phone", translations.GetName("de"));
        Assert.Equal("Phone", translations.GetName("fr"));
        Assert.Equal("هاتف", new[] { translations[0] }.GetName("fr"));
        Assert.Equal("الشاشة", translations.GetTechnicalDetails("es").Single().Key);
        Assert.Equal("", L10nExtensions.GetName(null, null));
        Assert.Empty(L10nExtensions.GetTechnicalDetails(null, null));

        // With no language given, the current UI culture's language is used: es for es-ES.
        CultureInfo.CurrentUICulture = new CultureInfo("es-ES");
        Assert.Equal("Teléfono", translations.GetName());
    }

    [Fact]
    public void Pagination_shows_the_pages_and_raises_the_chosen_one()
    {
        var chosen = new List<int>();
        // 21 items at 10 a page make three pages. Page 3 is current, so » is disabled, « raises 2,
        // and button 1 raises 1.
        var pagination = Render<PaginationComp>(p => p
            .Add(c => c.PaginationModel, new Pagination { ItemsCount = 21, PageSize = 10, CurrentPage = 3 })
            .Add(c => c.OnSearch, page => chosen.Add(page)));

        Assert.Equal(["«", "1", "2", "3", "»"], Texts(pagination, "button"));
        Assert.Equal("3", pagination.Find("button.btn-active").TextContent);
        Assert.True(pagination.Find("button:last-child").HasAttribute("disabled"));
        Button(pagination, "«").Click();
        Button(pagination, "1").Click();
        Assert.Equal([2, 1], chosen);

        // With a single page, no buttons are rendered.
        pagination.Render(p => p.Add(c => c.PaginationModel, new Pagination { ItemsCount = 10, PageSize = 10 }));
        Assert.Empty(pagination.FindAll("button"));
    }

    [Fact]
    public async Task Media_keeps_the_initial_urls_left_and_uploads_the_picked_files()
    {
        // Adding c.png reaches the limit of three, so the file input disappears. The first remove
        // button then drops a.png, and rendering again with the same initial urls does not bring
        // it back.
        var media = Render<Media>(p => p.Add(m => m.InitialUrls, ["http://x/a.png", "http://x/b.png"]).Add(m => m.MaxItems, 3));
        media.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "c.png", contentType: "image/png"));
        media.WaitForAssertion(() => Assert.Empty(media.FindComponents<InputFile>()));
        media.FindAll("button")[0].Click();
        media.Render(p => p.Add(m => m.InitialUrls, ["http://x/a.png", "http://x/b.png"]));

        var result = await media.InvokeAsync(() => media.Instance.ProcessUploadsAsync());

        Assert.Equal("http://x/b.png", result.FinalUrls[0]);
        Assert.Equal([1, 2, 3], await Api.CreateClient().GetByteArrayAsync(result.FinalUrls[1]));
        Assert.Equal(2, result.FinalUrls.Count);
    }
}
