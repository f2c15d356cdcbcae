// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class SymbolConfigGvlEntryDict
    {
        public SymbolConfigGvlEntryDict()
        {
        }
        public void Add(string variableName, string type, int arg2)
        {
            throw new NotImplementedException();
        }

        public bool NeedsToBeDeleted(object orgName, string typeString, int arg2)
        {
            throw new NotImplementedException();
        }
    }
}
