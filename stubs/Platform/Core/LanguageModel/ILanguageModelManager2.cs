// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager2 : ILanguageModelManager
    {
        Guid GetApplicationGuidByName(object arg0);
    }
}
