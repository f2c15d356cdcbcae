// How the languages of the element texts
// are compared ("de" and "DE" are one language).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public static class LocalizationLanguages
    {
        public static readonly IEqualityComparer<string> LanguageComparer = StringComparer.OrdinalIgnoreCase;
    }
}
