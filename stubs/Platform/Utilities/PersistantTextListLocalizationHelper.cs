// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class PersistantTextListLocalizationHelper
    {
        public PersistantTextListLocalizationHelper(PELTELOR.ElreVia.Core.LanguageModel.PersistantTextsTable persistantTexts, string subElementLibrary)
        {
        }
        public bool TryGetAllLanguageTexts(string arg0, out System.Collections.Generic.Dictionary<string, string> localizedTexts, out string defaultLocalization)
        {
            throw new System.NotImplementedException();
        }
    }
}
