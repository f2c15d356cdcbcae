// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager
    {
        event PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler BeforeCompile;

        event PELTELOR.ElreVia.Core.LanguageModel.AddLanguageModelEventHandler AddLateLanguageModel;

        event System.EventHandler<PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs> AfterCompile;

        event System.EventHandler BeforeClearAll;

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext[] LibraryContexts { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC GetConverterFromIEC();

        PELTELOR.ElreVia.Core.LanguageModel.IParser CreateParser(PELTELOR.ElreVia.Core.LanguageModel.IScanner s_scanner);

        PELTELOR.ElreVia.Core.LanguageModel.IScanner CreateScanner(string empty, bool arg1, bool arg2, bool arg3, bool arg4);

        void PutLanguageModel(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelProvider modProvider, bool arg1);

        PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode hexadecimal);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] AllPrecompiledSignatures(bool arg0, bool arg1);

        void RemoveLanguageModelOfObject(int nProj, System.Guid gdGuidInitLibRef);

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetCompileContext(System.Guid gdApp);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindSignature(System.Guid objectGuid, ref PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext context);

        void GetCompiledIds(System.Guid appGuid, out System.Guid codeId, out System.Guid dataId);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetVarReference(System.Guid appGuid, string stPOUName, object name);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext[] AllPreCompileContexts(bool bSearchInResources, bool bSearchInLibraries);

        object ConvertRaw(byte[] value, PELTELOR.ElreVia.Core.LanguageModel.IType type, System.Guid appGuid, PELTELOR.ElreVia.Core.LanguageModel.ByteOrder bo);

        byte[] ConvertToRaw(object val, PELTELOR.ElreVia.Core.LanguageModel.IType type, System.Guid appGuid, PELTELOR.ElreVia.Core.LanguageModel.ByteOrder bo);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext GetPrecompileContext(System.Guid primaryApplication);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetVarReference(System.Guid applicationGuid, string arg1);

        void GetDownloadIds(object applicationGuid, out System.Guid guidCode, out System.Guid guidData);

        object FindExpressionAtSourcePosition(object position, object assignmentExpression, ref PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext resPreCCtx);
        void RemoveLanguageModelOfObject(int handle, System.Guid guid, bool arg2);
        PELTELOR.ElreVia.Core.LanguageModel.IScanner CreateScanner(string text, bool arg1);
    }
}
