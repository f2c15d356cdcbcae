// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Utilities
{
    public class LocalizationChecker
    {
        public LocalizationChecker(ITypeNodeTree tnt, string stLibId, ISignature sig, IPreCompileContext ctx)
        {
        }
        public ICheck Check()
        {
            throw new NotImplementedException();
        }

        public void CheckForNecessaryTexts(PersistantTextsTable texts)
        {
            throw new NotImplementedException();
        }
    }
}
