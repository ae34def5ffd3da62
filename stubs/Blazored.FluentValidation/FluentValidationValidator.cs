// Stand-in for the Blazored.FluentValidation package (not served by the NuGet registry here): the one member
// this program uses, the FluentValidationValidator component. FluentValidation does the validating.
using System.Collections;
using FluentValidation;
using FluentValidation.Results;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace Blazored.FluentValidation;

public class FluentValidationValidator : ComponentBase, IDisposable
{
    [CascadingParameter] private EditContext EditContext { get; set; } = null!;
    [Inject] private IServiceProvider Services { get; set; } = null!;

    private ValidationMessageStore _messages = null!;

    /// <summary>
    /// This stub has no check that an EditContext cascaded to it. The Blazored component throws an
    /// InvalidOperationException in that case.
    /// </summary>
    protected override void OnInitialized()
    {
        _messages = new ValidationMessageStore(EditContext);
        EditContext.OnValidationRequested += ValidateModel;
        EditContext.OnFieldChanged += ValidateField;
    }

    private void ValidateModel(object? sender, ValidationRequestedEventArgs e)
    {
        _messages.Clear();
        foreach (var failure in Validate())
            _messages.Add(ToField(failure.PropertyName), failure.ErrorMessage);
        EditContext.NotifyValidationStateChanged();
    }

    private void ValidateField(object? sender, FieldChangedEventArgs e)
    {
        _messages.Clear(e.FieldIdentifier);
        _messages.Add(e.FieldIdentifier, Validate()
            .Where(failure => ToField(failure.PropertyName).Equals(e.FieldIdentifier))
            .Select(failure => failure.ErrorMessage));
        EditContext.NotifyValidationStateChanged();
    }

    /// <summary>
    /// Only a validator registered in the service provider is found here. The package can also find
    /// validators by scanning assemblies.
    /// </summary>
    private IEnumerable<ValidationFailure> Validate()
    {
        var model = EditContext.Model;
        var validator = (IValidator?)Services.GetService(typeof(IValidator<>).MakeGenericType(model.GetType()));
        return validator?.Validate(new ValidationContext<object>(model)).Errors ?? [];
    }

    // Resolves a path such as Translations[0].Info.Name to the object that holds the last property.
    private FieldIdentifier ToField(string propertyPath)
    {
        var model = EditContext.Model;
        var parts = propertyPath.Split('.');
        foreach (var part in parts[..^1])
        {
            var name = part.Split('[')[0];
            model = model.GetType().GetProperty(name)!.GetValue(model)!;
            if (name.Length < part.Length)
                model = ((IList)model)[int.Parse(part[(name.Length + 1)..^1])]!;
        }
        return new FieldIdentifier(model, parts[^1]);
    }

    public void Dispose()
    {
        EditContext.OnValidationRequested -= ValidateModel;
        EditContext.OnFieldChanged -= ValidateField;
    }
}
