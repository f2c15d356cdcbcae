// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Storages
{
    public class BreakpointCodeValidityChecker
    {
        public BreakpointCodeValidityChecker(PELTELOR.ElreVia.Core.LanguageModel.ICompileContext cc, PELTELOR.ElreVia.Core.LanguageModel.IScope scope, PELTELOR.ElreVia.Core.LanguageModel.IStatement stBody)
        {
        }
        public bool CheckForUnsupportedLangElements(out string[] notSupportedLangElements)
        {
            throw new System.NotImplementedException();
        }
    }
}
