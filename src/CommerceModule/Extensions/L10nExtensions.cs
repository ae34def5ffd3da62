/*
 * Each public method hands Pick a getter and a test for a filled value. A language whose text is
 * empty therefore falls through to the next candidate. No match yields an empty string or an empty
 * list, never null.
 */
using System.Globalization;
using Commerce.Contracts.DTOs;

namespace CommerceModule.Extensions;

// Picks the text of a translation list: the given language (or the current UI language), else English, else any.
public static class L10nExtensions
{
    public static string GetName(this IEnumerable<CategoryTranslationVM>? translations, string? culture = null) =>
        Pick(translations, culture, info => info.Name, name => !string.IsNullOrEmpty(name)) ?? "";

    public static string GetDescription(this IEnumerable<CategoryTranslationVM>? translations, string? culture = null) =>
        Pick(translations, culture, info => info.Description, text => !string.IsNullOrEmpty(text)) ?? "";

    public static List<TechnicalDetailVM> GetTechnicalDetails(this IEnumerable<CategoryTranslationVM>? translations, string? culture = null) =>
        Pick(translations, culture, info => info.TechnicalDetails, details => details is { Count: > 0 }) ?? [];

    private static T? Pick<T>(IEnumerable<CategoryTranslationVM>? translations, string? culture,
        Func<CategoryInfoVM, T?> get, Func<T?, bool> isFilled)
    {
        // With no culture given, the current UI culture's two-letter code is used, for example
        // "en" under en-US.
        var language = culture ?? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        // The ordering is stable. For culture "de" with [es "", en "Shirt", de ""], the order is
        // de, en, es; de's empty name is skipped and the result is "Shirt".
        return (translations ?? [])
            .Where(t => t.Info != null)
            .OrderBy(t => t.Language == language ? 0 : t.Language == "en" ? 1 : 2)
            .Select(t => get(t.Info))
            .FirstOrDefault(isFilled);
    }
}
