// The texts of one library in a profile's
// table of translated texts.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Binds a PersistantTextsTable to one library name, so callers look texts up by their id
    /// alone.
    /// </summary>
    internal class PersistantTextListLocalizationHelper
    {
        private readonly PersistantTextsTable _texts;
        private readonly string _stLibrary;

        public PersistantTextListLocalizationHelper(PersistantTextsTable persistantTexts, string stLibrary)
        {
            _texts = persistantTexts;
            _stLibrary = stLibrary;
        }

        /// <summary>
        /// The library name fixed at construction is passed on every call. The table's result and
        /// out values are returned unchanged.
        /// </summary>
        public bool TryGetAllLanguageTexts(string stTextId, out Dictionary<string, string> localizedTexts, out string stDefault)
        {
            return _texts.TryGetAllLanguageTexts(_stLibrary, stTextId, out localizedTexts, out stDefault);
        }
    }
}
