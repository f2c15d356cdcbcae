// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager27
    {
        object CreateParser(IScanner s_scanner);

        IScanner CreateScanner(string strippedPragmaString, bool arg1, bool arg2, bool arg3, bool arg4);

        IVarRef[] GetAllVarReferences(Guid objectguid, object instancePath, object arg2);

        IVarRef[] GetAllVarReferences(Guid objectguid, object onlineApplication, object instancePath, object arg3);

        IVarRef[] GetAllFlowVarReferences(Guid objectguid, object onlineApplication, object instancePath, object arg3);

        ICompileContext GetCompileContext(object applicationGuid);

        int CalculatePointerSize(object applicationGuid);

        IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, DisplayMode hexadecimal);

        IPreCompileContext GetPrecompileContext(Guid gdApplication);

        IExprement FindExpressionAtSourcePosition(ISourcePosition sp, object identifier, out IPreCompileContext pcc);
    }
}
