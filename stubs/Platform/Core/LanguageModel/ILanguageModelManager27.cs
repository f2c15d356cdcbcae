// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager27 : ILanguageModelManager26
    {
        IVarRef[] GetAllVarReferences(Guid objectguid, object instancePath, object arg2);

        IVarRef[] GetAllVarReferences(Guid objectguid, object onlineApplication, object instancePath, object arg3);

        IVarRef[] GetAllFlowVarReferences(Guid objectguid, object onlineApplication, object instancePath, object arg3);

        ICompileContext GetCompileContext(object applicationGuid);

        int CalculatePointerSize(object applicationGuid);
    }
}
