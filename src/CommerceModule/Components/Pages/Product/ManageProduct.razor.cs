/*
 * Admin page that creates a product, or edits one when the route carries an id. On initialization
 * it loads every non-bundle product as candidate bundle children, then loads the edited product.
 * It reshapes the translations to one per supported language and copies names and descriptions
 * into per-language dictionaries that the form binds. On submit it copies those back, validates,
 * uploads photos through the Media component, then posts or puts. A create resets the form, and
 * any failure becomes an error toast.
 */
using Commerce.Contracts.DTOs;
using Common.Services;
using ECommerce.Services;
using Generic.Contracts.Generics;
using Generic.Media.Components;
using LayoutLib.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace CommerceModule.Components.Pages.Product
{
    [Layout(typeof(AdminLayout))]
    [Route("/manage-product/{id?}")]
    public partial class ManageProduct
    {
        [Inject] private IToastService ToastService { get; set; } = null!;
        [Inject] private ProductAPIConsumer productAPIConsumer { get; set; } = null!;

        [Parameter]
        public string? Id { get; set; }

        /// <summary>
        /// Replaced by each Load, which also rebuilds _editContext so the context always wraps the
        /// current object.
        /// </summary>
        private ProductVM product = new();
        private List<ProductVM> _products = new();
        /// <summary>
        /// Keyed by language code. Load fills these and HandleSubmit writes them back into the
        /// translations, so the form edits these dictionaries, not Info directly.
        /// </summary>
        private Dictionary<string, string> _names = new();
        private Dictionary<string, string> _descriptions = new();
        /// <summary>
        /// Selects the translation whose technical details the form edits; it must be a key of
        /// _languages.
        /// </summary>
        private string _activeLang = "en";
        private EditContext? _editContext;
        /// <summary>
        /// Set from the markup's component reference. HandleSubmit assumes it is present.
        /// </summary>
        private Media? mediaComponent;

        private readonly Dictionary<string, string> _languages = new()
        {
            { "en", "English" },
            { "ar", "العربية" },
            { "es", "Español" },
            { "de", "Deutsch" }
        };

        /// <summary>
        /// Throws if no translation matches _activeLang. Load guarantees one per language with a
        /// non-null details list.
        /// </summary>
        private List<TechnicalDetailVM> ActiveTechnicalDetails =>
            product.Translations!.First(t => t.Language == _activeLang).Info.TechnicalDetails!;

        protected override async Task OnInitializedAsync()
        {
            // A page size of int.MaxValue fetches every non-bundle product in one page; the total
            // count is ignored.
            var all = await productAPIConsumer.FetchProduct(new ProductFilter { IsBundle = false }, new Pagination { PageSize = int.MaxValue });
            _products = all.Items;
            // GetProduct answers null on 404, so an unknown id opens an empty form instead of
            // failing.
            Load(string.IsNullOrEmpty(Id) ? new() : await productAPIConsumer.GetProduct(Id) ?? new());
        }

        // One translation per language, so that the form edits each in place.
        private void Load(ProductVM loaded)
        {
            product = loaded;
            // Result follows the _languages order (en, ar, es, de). An existing entry is kept (the
            // first one if duplicated), a missing one is added empty, and other languages are
            // dropped.
            product.Translations = _languages.Keys.Select(lang =>
                product.Translations?.FirstOrDefault(t => t.Language == lang) ?? new CategoryTranslationVM { Language = lang }).ToList();
            foreach (var t in product.Translations)
            {
                _names[t.Language] = t.Info.Name;
                _descriptions[t.Language] = t.Info.Description;
                t.Info.TechnicalDetails ??= new();
            }
            // A fresh context carries none of the previous model's validation messages.
            _editContext = new EditContext(product);
        }

        /// <summary>
        /// Matches by Id, not by reference, because the listed products and the loaded children are
        /// separate objects.
        /// </summary>
        private bool Holds(ProductVM child) => product.ChildProducts?.Any(c => c.Id == child.Id) == true;

        private void ToggleChild(ProductVM child)
        {
            product.ChildProducts ??= new();
            // RemoveAll drops every child with that Id.
            if (Holds(child)) product.ChildProducts.RemoveAll(c => c.Id == child.Id);
            else product.ChildProducts.Add(child);
        }

        private async Task HandleSubmit()
        {
            // Must run before Validate, since the validator reads the English Info.Name.
            foreach (var t in product.Translations!)
            {
                t.Info.Name = _names[t.Language];
                t.Info.Description = _descriptions[t.Language];
            }
            // A failed validation stops here, before any upload or request.
            if (!_editContext!.Validate()) return;

            try
            {
                // Photos are uploaded before the save, and the product's photo list is replaced by
                // the component's final URLs.
                product.Photos = (await mediaComponent!.ProcessUploadsAsync()).FinalUrls.ToArray();
                // A non-bundle never sends children, even ones toggled while it was marked as a
                // bundle.
                if (!product.IsBundle) product.ChildProducts = null;

                if (string.IsNullOrEmpty(Id))
                {
                    await productAPIConsumer.CreateProduct(product);
                    ToastService.ShowToast("Product created successfully!", ToastLevel.Success);
                    // Resets the form for the next product. Id stays empty, so the next submit
                    // creates again.
                    Load(new());
                    mediaComponent.Clear();
                }
                else
                {
                    await productAPIConsumer.UpdateProduct(product);
                    ToastService.ShowToast("Product updated successfully!", ToastLevel.Success);
                }
            }
            catch (Exception ex)
            {
                // Catches upload failures and the HttpRequestException from a non-success status
                // alike.
                ToastService.ShowToast("Error: " + ex.Message, ToastLevel.Error);
            }
        }
    }
}
