// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface ILanguageModelManager2 : ILanguageModelManager
    {
        ICompileContext GetCompileContext(Guid applicationGuidForDevice);

        ICompileContext GetReferenceContextIfAvailable(Guid appGuid);

        Guid GetApplicationGuidByName(object arg0);
    }
}
