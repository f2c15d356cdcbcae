// Creates the exporter of the texts of a
// library in a language (null: its default texts).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    internal static class LanguageExporterFactory
    {
        public static ILanguageExporter CreateInstance(string stLibrary, string stLanguage, string stDefaultLanguage, ICollection<FullyQualifiedTextlistRow> rows)
        {
            return new LanguageExporter(stLibrary, stLanguage, stDefaultLanguage, rows);
        }
    }
}
