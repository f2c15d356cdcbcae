// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager27
    {
        object CreateParser(PELTELOR.ElreVia.Core.LanguageModel.IScanner s_scanner);

        PELTELOR.ElreVia.Core.LanguageModel.IScanner CreateScanner(string strippedPragmaString, bool arg1, bool arg2, bool arg3, bool arg4);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef[] GetAllVarReferences(System.Guid objectguid, object instancePath, object arg2);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef[] GetAllVarReferences(System.Guid objectguid, object onlineApplication, object instancePath, object arg3);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef[] GetAllFlowVarReferences(System.Guid objectguid, object onlineApplication, object instancePath, object arg3);

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetCompileContext(object applicationGuid);

        int CalculatePointerSize(object applicationGuid);

        PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode hexadecimal);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext GetPrecompileContext(System.Guid gdApplication);

        PELTELOR.ElreVia.Core.LanguageModel.IExprement FindExpressionAtSourcePosition(PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition sp, object identifier, out PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pcc);
    }
}
