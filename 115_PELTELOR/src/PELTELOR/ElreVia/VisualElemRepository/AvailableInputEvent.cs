// An input event that an element offers (a
// method of its input function block marked "InputEvent"), with its category and description
// in the languages of its library's text lists.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Keeps both the plain texts and, when given, the texts of all languages, so Category and
    /// Description pick the current language on each read and fall back to the plain text
    /// otherwise.
    /// </summary>
    [TypeGuid("{e3a8b5d0-71c4-4b9e-8f26-0d5c9a4e7b12}")]
    public class AvailableInputEvent : GenericObject2, IAvailableInputEvent
    {
        [DefaultSerialization("EventName")]
        private string _stEventName;

        [DefaultSerialization("MethodName")]
        private string _stMethodName;

        /// <summary>
        /// Serves twice: as the category text when no translations are stored, and as the text id
        /// looked up in UpdateStoredTexts.
        /// </summary>
        [DefaultSerialization("Category")]
        private string _stCategory;

        [DefaultSerialization("DescriptionTextId")]
        private string _stDescriptionTextId;

        [DefaultSerialization("LibraryPath")]
        private string _stLibraryPath;

        /// <summary>
        /// Filled from GetAllLanguageEntries; null when no translations were given, which makes
        /// Category return _stCategory unchanged.
        /// </summary>
        [DefaultSerialization("CategoryLocalization")]
        private Dictionary<string, string> _categoryTexts;

        [DefaultSerialization("DescriptionLocalization")]
        private Dictionary<string, string> _descriptionTexts;

        /// <summary>
        /// The fallback for Description, taken from the localized description's default rather than
        /// from the text id.
        /// </summary>
        [DefaultSerialization("DefaultDescription")]
        private string _stDefaultDescription;

        // Do not remove! (necessary for serialization)
        public AvailableInputEvent()
        {
        }

        public AvailableInputEvent(string stEventName, string stMethodName, LocalizedEntity<string> localizedCategories, LocalizedEntity<string> localizedDescription,
            string stCategory, string stDescriptionTextId, string stLibraryPath)
        {
            _stEventName = stEventName;
            _stMethodName = stMethodName;
            _stCategory = stCategory;
            _stDescriptionTextId = stDescriptionTextId;
            _stLibraryPath = stLibraryPath;
            _categoryTexts = localizedCategories != null ? localizedCategories.GetAllLanguageEntries() : null;
            _descriptionTexts = localizedDescription != null ? localizedDescription.GetAllLanguageEntries() : null;
            _stDefaultDescription = localizedDescription != null ? localizedDescription.GetDefault() : null;
        }

        public string EventName { get { return _stEventName; } }

        public string MethodName { get { return _stMethodName; } }

        public string Category
        {
            // A new LocalizedEntity is built on each read from the stored translations with
            // _stCategory as its default, so the language is chosen at the time of the call.
            get { return _categoryTexts != null ? new LocalizedEntity<string>(_categoryTexts, _stCategory).GetLocalization() : _stCategory; }
        }

        public string Description
        {
            get { return _descriptionTexts != null ? new LocalizedEntity<string>(_descriptionTexts, _stDefaultDescription).GetLocalization() : _stDefaultDescription; }
        }

        /// <summary>Takes the category and description texts from the profile's table of translated texts.</summary>
        public void UpdateStoredTexts(PersistantTextsTable persistantTexts)
        {
            Dictionary<string, string> texts;
            string stDefault;
            // Each lookup replaces the stored texts only when it succeeds, so texts already held
            // stay when the table has no entry; for the category only the translations are taken,
            // and its default text stays _stCategory.
            if (_stCategory != null && persistantTexts.TryGetAllLanguageTexts(_stLibraryPath, _stCategory, out texts, out stDefault))
                _categoryTexts = texts;
            if (_stDescriptionTextId != null && persistantTexts.TryGetAllLanguageTexts(_stLibraryPath, _stDescriptionTextId, out texts, out stDefault))
            {
                _descriptionTexts = texts;
                _stDefaultDescription = stDefault;
            }
        }
    }
}
