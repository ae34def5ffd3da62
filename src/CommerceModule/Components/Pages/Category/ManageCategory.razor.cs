/*
 * Admin page that creates a category or edits an existing one, with text in the four languages
 * listed in _languages. Each language's name, description and technical-detail list is kept in its
 * own dictionary keyed by language code. SyncTranslations rebuilds category.Translations from
 * those dictionaries before validation and before saving. Submitting validates through the
 * EditContext, uploads pending media, and then either creates or updates the category through the
 * API consumer.
 */
using Commerce.Contracts.DTOs;
using Common.Services;
using Blazored.FluentValidation;
using ECommerce.Services;
using Generic.Media.Components;
using CommerceModule.Components.Shared;
using LayoutLib.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CommerceModule.Components.Pages.Category
{
    [Layout(typeof(AdminLayout))]
    [Route("/manage-category/{id?}")]
    public partial class ManageCategory
    {
        [Inject] private IToastService ToastService { get; set; } = null!;
        [Inject] private CategoryAPIConsumer categoryAPIConsumer { get; set; } = null!;
        [Inject] private Microsoft.Extensions.Localization.IStringLocalizer<SharedRes> Loc { get; set; } = null!;

        /// <summary>
        /// An empty or absent Id puts the page in create mode; any other value loads that category
        /// for editing.
        /// </summary>
        [Parameter]
        public string? Id { get; set; }

        private CategoryVM category = new();
        /// <summary>
        /// These working copies are what the form edits; they reach category.Translations only
        /// through SyncTranslations.
        /// </summary>
        private Dictionary<string, string> _names = new();
        private Dictionary<string, string> _descriptions = new();
        private Dictionary<string, List<TechnicalDetailVM>> _technicalDetails = new();
        /// <summary>
        /// Picks the language whose technical-detail list AddTechnicalDetail and
        /// RemoveTechnicalDetail change.
        /// </summary>
        private string _activeLang = "en";

        /// <summary>
        /// Sets which languages exist and their order. SyncTranslations emits one translation per
        /// key here, so a loaded translation in any other language is not kept after a sync.
        /// </summary>
        private readonly Dictionary<string, string> _languages = new()
        {
            { "en", "English" },
            { "ar", "العربية" },
            { "es", "Español" },
            { "de", "Deutsch" }
        };


        /// <summary>
        /// This runs again whenever parameters change, so ResetForm first clears whatever the
        /// previous category left behind. ToList gives each language its own list to edit, and a
        /// null detail list becomes an empty one.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            ResetForm();
            if (!string.IsNullOrEmpty(Id))
            {
                category = await categoryAPIConsumer.GetCategory(Id);
            }

            foreach (var t in category.Translations ?? new List<CategoryTranslationVM>())
            {
                _names[t.Language] = t.Info.Name;
                _descriptions[t.Language] = t.Info.Description;
                _technicalDetails[t.Language] = t.Info.TechnicalDetails?.ToList() ?? new List<TechnicalDetailVM>();
            }

            // Gives every supported language an entry, so form bindings never look up a missing
            // key.
            foreach (var lang in _languages.Keys)
            {
                if (!_names.ContainsKey(lang)) _names[lang] = "";
                if (!_descriptions.ContainsKey(lang)) _descriptions[lang] = "";
                if (!_technicalDetails.ContainsKey(lang)) _technicalDetails[lang] = new();
            }

            category.Photos ??= Array.Empty<string>();
            SyncTranslations();
            // The EditContext is rebuilt on the loaded instance, because the one from ResetForm
            // points at the discarded empty object.
            _editContext = new EditContext(category);
        }

        /// <summary>
        /// The detail lists placed in the translations are the same instances held in
        /// _technicalDetails. For example, _names {"en":"Phones","ar":""} gives an "en" translation
        /// named "Phones" and an "ar" translation with an empty name.
        /// </summary>
        private void SyncTranslations()
        {
            category.Translations = _languages.Keys.Select(lang => new CategoryTranslationVM
            {
                Language = lang,
                Info = new CategoryInfoVM
                {
                    Name = _names.GetValueOrDefault(lang, ""),
                    Description = _descriptions.GetValueOrDefault(lang, ""),
                    TechnicalDetails = _technicalDetails.GetValueOrDefault(lang, new())
                }
            }).ToList();
        }

        private EditContext? _editContext;

        private async Task HandleSubmit()
        {
            // Validation reads category, so the dictionaries must be copied into it first.
            SyncTranslations();
            if (_editContext != null && _editContext.Validate())
            {
                await OnSubmit();
            }
        }

        private Media? mediaComponent;

        private void AddTechnicalDetail()
        {
            if (!_technicalDetails.ContainsKey(_activeLang))
            {
                _technicalDetails[_activeLang] = new List<TechnicalDetailVM>();
            }
            // Adds a blank row to the active language, creating that language's list if it is
            // absent.
            _technicalDetails[_activeLang].Add(new TechnicalDetailVM());
        }

        private void RemoveTechnicalDetail(TechnicalDetailVM item)
        {
            if (_technicalDetails.ContainsKey(_activeLang))
            {
                // Removal matches by reference and does nothing when the item is not found.
                _technicalDetails[_activeLang].Remove(item);
            }
        }

        /// <summary>
        /// Uploads run first so Photos holds the final URLs. Any exception, including one from the
        /// upload, shows an error toast and leaves the form as entered.
        /// </summary>
        private async Task OnSubmit()
        {
            Console.WriteLine("OnSubmit started");
            try
            {
                if (mediaComponent != null)
                {
                    Console.WriteLine("Starting ProcessUploadsAsync");
                    var uploadResult = await mediaComponent.ProcessUploadsAsync();
                    Console.WriteLine("ProcessUploadsAsync finished successfully");
                    category.Photos = uploadResult.FinalUrls.ToArray();
                }

                // Syncs again so the saved translations match the latest edits.
                SyncTranslations();

                if (string.IsNullOrEmpty(Id))
                {
                    Console.WriteLine("Creating category...");
                    await categoryAPIConsumer.CreateCategory(category);
                    ToastService.ShowToast("Category created successfully!", ToastLevel.Success);
                    // Only create mode clears the form after saving; update mode keeps the entered
                    // data.
                    ResetForm();
                }
                else
                {
                    Console.WriteLine("Updating category...");
                    await categoryAPIConsumer.UpdateCategory(category);
                    ToastService.ShowToast("Category updated successfully!", ToastLevel.Success);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Caught exception in OnSubmit: " + ex.Message);
                ToastService.ShowToast("Error: " + ex.Message, ToastLevel.Error);
            }
        }

        private void ResetForm()
        {
            category = new CategoryVM();
            _names.Clear();
            _descriptions.Clear();
            _technicalDetails.Clear();
            
            foreach (var lang in _languages.Keys)
            {
                _names[lang] = "";
                _descriptions[lang] = "";
                _technicalDetails[lang] = new List<TechnicalDetailVM>();
            }
            
            SyncTranslations();
            _editContext = new EditContext(category);
            
            // The media component reference can still be null before the first render.
            if (mediaComponent != null)
            {
                mediaComponent.Clear();
            }
        }
    }
}
