// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class AvailableInputEvent
    {
        public AvailableInputEvent(string inputEventName, string methodName, PELTELOR.ElreVia.Utilities.LocalizedEntity<string> localizedCategories, PELTELOR.ElreVia.Utilities.LocalizedEntity<string> localizedDescription, string strCategory, string strDescriptionTextId, object libraryPath)
        {
        }
        public void UpdateStoredTexts(PELTELOR.ElreVia.Core.LanguageModel.PersistantTextsTable persistantTexts)
        {
            throw new System.NotImplementedException();
        }
    }
}
