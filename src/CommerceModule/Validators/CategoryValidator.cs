/*
 * FluentValidation rules for a category. The English translation's name must not be empty, and a
 * saved category cannot name itself as its parent.
 */
using Commerce.Contracts.DTOs;
using FluentValidation;

namespace CommerceModule.Validators;

public class CategoryValidator : AbstractValidator<CategoryVM>
{
    public CategoryValidator()
    {
        RuleForEach(c => c.Translations).Where(t => t.Language == "en")
            .ChildRules(t => t.RuleFor(x => x.Info.Name).NotEmpty().WithMessage("The English name is required."));
        // A new category has no Id yet, so the check is skipped for it.
        RuleFor(c => c.ParentCategoryId).NotEqual(c => c.Id).When(c => c.Id != null)
            .WithMessage("A category cannot be its own parent.");
    }
}
