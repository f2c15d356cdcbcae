// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public class AvailableInputEvent
    {
        public AvailableInputEvent(string inputEventName, string methodName, LocalizedEntity<string> localizedCategories, LocalizedEntity<string> localizedDescription, string strCategory, string strDescriptionTextId, object libraryPath)
        {
        }
        public void UpdateStoredTexts(PersistantTextsTable persistantTexts)
        {
            throw new NotImplementedException();
        }
    }
}
