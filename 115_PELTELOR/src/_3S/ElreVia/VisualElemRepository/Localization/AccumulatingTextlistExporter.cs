// Gathers the exporters of all libraries in
// one language and writes them into one file "<language>.xml".
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    internal class AccumulatingTextlistExporter
    {
        private readonly string _stDefaultLanguage;
        /// <summary>
        /// Exporters are kept in the order added, with no check for duplicates. Export writes their
        /// rows in that order.
        /// </summary>
        private readonly List<ILanguageExporter> _exporters = new List<ILanguageExporter>();

        public AccumulatingTextlistExporter(string stLanguage, string stDefaultLanguage)
        {
            Language = stLanguage;
            _stDefaultLanguage = stDefaultLanguage;
        }

        public string Language { get; private set; }

        public void AddLanguageExporter(ILanguageExporter exporter)
        {
            _exporters.Add(exporter);
        }

        /// <summary>
        /// Example: language "de" writes "&lt;stPath&gt;/de.xml". Every exporter's rows go into
        /// that one file under this object's language, whatever language each exporter was built
        /// with. The result is false when WriteFile meets an IO or access error.
        /// </summary>
        public bool Export(string stPath)
        {
            return LanguageExporter.WriteFile(Path.Combine(stPath, Language + ".xml"), Language, _stDefaultLanguage, _exporters);
        }
    }
}
