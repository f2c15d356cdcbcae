// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Storages
{
    public class BreakpointCodeValidityChecker
    {
        public BreakpointCodeValidityChecker(ICompileContext cc, IScope scope, IStatement stBody)
        {
        }
        public bool CheckForUnsupportedLangElements(out string[] notSupportedLangElements)
        {
            throw new NotImplementedException();
        }
    }
}
