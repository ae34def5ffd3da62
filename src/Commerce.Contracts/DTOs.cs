/*
 * Data shapes exchanged as JSON with the commerce back end, plus the filters for its list routes.
 * Products and categories both carry per-language translations (name, description, technical
 * details), photo URLs, a bundle flag and a child list of their own type, so trees and bundles
 * nest.
 */
namespace Commerce.Contracts.DTOs;

public class ProductVM
{
    public Guid? Id { get; set; }
    public Guid? CategoryId { get; set; }
    public string? CategoryName { get; set; }
    public string? CodeName { get; set; }
    /// <summary>
    /// Products reuse the category translation type. ManageProduct keeps exactly one entry per
    /// supported language here.
    /// </summary>
    public List<CategoryTranslationVM>? Translations { get; set; }
    public double? Price { get; set; }
    public double? Discount { get; set; }
    public string[]? Photos { get; set; }
    public bool IsBundle { get; set; }
    /// <summary>
    /// ManageProduct sets this to null before saving any product whose IsBundle is false.
    /// </summary>
    public List<ProductVM>? ChildProducts { get; set; }
}

public class CategoryVM
{
    public Guid? Id { get; set; }
    public Guid? ParentCategoryId { get; set; }
    public bool IsBundle { get; set; }
    public string[]? Photos { get; set; }
    public List<CategoryTranslationVM>? Translations { get; set; }
    public List<CategoryVM>? ChildCategories { get; set; }
}

public class CategoryTranslationVM
{
    public string Language { get; set; } = "";
    /// <summary>
    /// Starts as a new instance. L10nExtensions still skips a null Info, which deserialized data
    /// can hold.
    /// </summary>
    public CategoryInfoVM Info { get; set; } = new();
}

public class CategoryInfoVM
{
    public string Name { get; set; } = "";
    public string Description { get; set; } = "";
    public List<TechnicalDetailVM>? TechnicalDetails { get; set; }
}

public class TechnicalDetailVM
{
    public string Key { get; set; } = "";
    public string Value { get; set; } = "";
}

public class ProductFilter
{
    /// <summary>
    /// Each null filter is left out of the query string. Setting one adds a name=value pair.
    /// </summary>
    public string? Name { get; set; }
    public Guid? CategoryId { get; set; }
    public bool? IsBundle { get; set; }
    public double? Price { get; set; }
    public double? Discount { get; set; }
    /// <summary>
    /// Unlike the nullable filters, this is always sent: a plain false goes out as random=False.
    /// </summary>
    public bool Random { get; set; }
}

public class CategoryFilter
{
    public string? Name { get; set; }
    public bool? IsBundle { get; set; }
    public bool Random { get; set; }
}
