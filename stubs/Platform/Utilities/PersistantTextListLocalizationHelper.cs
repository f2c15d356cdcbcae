// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public class PersistantTextListLocalizationHelper
    {
        public PersistantTextListLocalizationHelper(PersistantTextsTable persistantTexts, string subElementLibrary)
        {
        }
        public bool TryGetAllLanguageTexts(string arg0, out Dictionary<string, string> localizedTexts, out string defaultLocalization)
        {
            throw new NotImplementedException();
        }
    }
}
