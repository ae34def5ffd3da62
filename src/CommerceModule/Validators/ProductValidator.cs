/*
 * Requires a non-empty name in a product's English translation. A product without an "en" entry
 * passes, which ManageProduct prevents by always adding one.
 */
using Commerce.Contracts.DTOs;
using FluentValidation;

namespace CommerceModule.Validators;

public class ProductValidator : AbstractValidator<ProductVM>
{
    public ProductValidator()
    {
        RuleForEach(p => p.Translations).Where(t => t.Language == "en")
            .ChildRules(t => t.RuleFor(x => x.Info.Name).NotEmpty().WithMessage("The English name is required."));
    }
}
