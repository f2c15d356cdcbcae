// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager
    {
        event CompileEventHandler BeforeCompile;

        event AddLanguageModelEventHandler AddLateLanguageModel;

        event EventHandler<CompileEventArgs> AfterCompile;

        event EventHandler BeforeClearAll;

        IPreCompileContext[] LibraryContexts { get; }

        IConverterFromIEC GetConverterFromIEC();

        IParser CreateParser(IScanner s_scanner);

        IScanner CreateScanner(string empty, bool arg1, bool arg2, bool arg3, bool arg4);

        void PutLanguageModel(ILanguageModelProvider modProvider, bool arg1);

        IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, DisplayMode hexadecimal);

        ISignature[] AllPrecompiledSignatures(bool arg0, bool arg1);

        void RemoveLanguageModelOfObject(int nProj, Guid gdGuidInitLibRef);

        ICompileContext GetCompileContext(Guid gdApp);

        ISignature FindSignature(Guid objectGuid, ref IPreCompileContext context);

        void GetCompiledIds(Guid appGuid, out Guid codeId, out Guid dataId);

        IVarRef GetVarReference(Guid appGuid, string stPOUName, object name);

        IPreCompileContext[] AllPreCompileContexts(bool bSearchInResources, bool bSearchInLibraries);

        object ConvertRaw(byte[] value, IType type, Guid appGuid, ByteOrder bo);

        byte[] ConvertToRaw(object val, IType type, Guid appGuid, ByteOrder bo);

        IPreCompileContext GetPrecompileContext(Guid primaryApplication);

        IVarRef GetVarReference(Guid applicationGuid, string arg1);

        void GetDownloadIds(object applicationGuid, out Guid guidCode, out Guid guidData);

        IExprement FindExpressionAtSourcePosition(object position, object whatToFind, ref IPreCompileContext resPreCCtx);
        void RemoveLanguageModelOfObject(int handle, Guid guid, bool arg2);
        IScanner CreateScanner(string text, bool arg1);
    }
}
