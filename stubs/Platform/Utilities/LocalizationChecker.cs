// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class LocalizationChecker
    {
        public LocalizationChecker(PELTELOR.ElreVia.VisualElem.ITypeNodeTree tnt, string stLibId, PELTELOR.ElreVia.Core.LanguageModel.ISignature sig, PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext ctx)
        {
        }
        public PELTELOR.ElreVia.Utilities.ICheck Check()
        {
            throw new System.NotImplementedException();
        }

        public void CheckForNecessaryTexts(PELTELOR.ElreVia.Core.LanguageModel.PersistantTextsTable texts)
        {
            throw new System.NotImplementedException();
        }
    }
}
