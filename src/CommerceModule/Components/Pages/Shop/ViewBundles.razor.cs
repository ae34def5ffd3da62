/*
 * Code-behind that only supplies the shared-resource localizer to the component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace CommerceModule.Components.Pages.Shop;

public partial class ViewBundles
{
    [Inject] private IStringLocalizer<SharedRes> Loc { get; set; } = default!;

}
