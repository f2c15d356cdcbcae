// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class LoadSaveHelper
    {
        public static object LoadObject(PELTELOR.ElreVia.Utilities.AuthFileStream source)
        {
            throw new System.NotImplementedException();
        }

        public static void SaveObject(PELTELOR.ElreVia.Core.LanguageModel.PersistantTextsTable persistantTextsTable, PELTELOR.ElreVia.Utilities.AuthFileStream source)
        {
            throw new System.NotImplementedException();
        }
    }
}
