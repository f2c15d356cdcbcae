// Stand-in for the platform (declared from what its callers use; the members of the interfaces
// it extends are not declared again).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager22 : ILanguageModelManager21
    {
        event EventHandler AfterClearAll;

        void PutLanguageModel(ILanguageModelProvider provider, bool bNotify, bool bLate);
    }
}
