// A text (or texts) of an element with its
// translations by language; the default stands where no translation fits the current culture.
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class LocalizedEntity<T>
    {
        private readonly Dictionary<string, T> _localizations;
        private readonly T _default;
        private bool _bResolved;
        private T _current;

        public LocalizedEntity(Dictionary<string, T> localizationsOfTexts, T defaultText)
        {
            _localizations = localizationsOfTexts != null
                ? new Dictionary<string, T>(localizationsOfTexts, LocalizationLanguages.LanguageComparer)
                : new Dictionary<string, T>(LocalizationLanguages.LanguageComparer);
            _default = defaultText;
        }

        /// <summary>The next GetLocalization looks at the current culture again.</summary>
        public void Invalidate()
        {
            _bResolved = false;
        }

        /// <summary>The text of the current UI culture, else of its neutral language, else the default.</summary>
        public T GetLocalization()
        {
            if (!_bResolved)
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (!_localizations.TryGetValue(culture.Name, out _current)
                    && !_localizations.TryGetValue(culture.TwoLetterISOLanguageName, out _current))
                    _current = _default;
                _bResolved = true;
            }
            return _current;
        }

        public Dictionary<string, T> GetAllLanguageEntries()
        {
            return new Dictionary<string, T>(_localizations, LocalizationLanguages.LanguageComparer);
        }

        public T GetDefault()
        {
            return _default;
        }
    }
}
