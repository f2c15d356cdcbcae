// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager
    {
        event CompileEventHandler BeforeCompile;

        event AddLanguageModelEventHandler AddLateLanguageModel;

        event CompileEventHandler AfterCompile;

        event EventHandler BeforeClearAll;

        IPreCompileContext[] LibraryContexts { get; }

        IConverterFromIEC GetConverterFromIEC();

        IParser CreateParser(IScanner s_scanner);

        IScanner CreateScanner(string text, bool bComments, bool bPragmas, bool arg3, bool arg4);

        void PutLanguageModel(ILanguageModelProvider modProvider, bool arg1);

        IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, DisplayMode hexadecimal);

        ISignature[] AllPrecompiledSignatures(bool arg0, bool arg1);

        void RemoveLanguageModelOfObject(int nProj, Guid gdGuidInitLibRef);

        ICompileContext GetCompileContext(Guid gdApp);

        ISignature FindSignature(Guid objectGuid, out IPreCompileContext context);

        void GetCompiledIds(Guid appGuid, out Guid codeId, out Guid dataId);

        IVarRef GetVarReference(Guid appGuid, string stPOUName, object name);

        IVarRef GetVarReference(Guid applicationGuid, string stPOUName, string stExpression, int nPosition, Guid objectGuid);

        IPreCompileContext[] AllPreCompileContexts(bool bSearchInResources, bool bSearchInLibraries);

        object ConvertRaw(byte[] value, IType type, Guid appGuid, ByteOrder bo);

        byte[] ConvertToRaw(object val, IType type, Guid appGuid, ByteOrder bo);

        IPreCompileContext GetPrecompileContext(Guid primaryApplication);

        IVarRef GetVarReference(Guid applicationGuid, string arg1);

        void GetDownloadIds(object applicationGuid, out Guid guidCode, out Guid guidData);

        IExprement FindExpressionAtSourcePosition(object position, object whatToFind, ref IPreCompileContext resPreCCtx);
        void RemoveLanguageModelOfObject(int handle, Guid guid, bool arg2);
        IScanner CreateScanner(string text, bool bComments);
        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetReferenceContextIfAvailable(System.Guid applicationGuid);

        PELTELOR.ElreVia.Utilities.IDownloadInfo GetDownloadInfo(System.Guid applicationGuid, bool bOnlineChange, bool arg2);

        bool GenerateCodeForSystemApp(System.Guid applicationGuid, string stLibraryId);

        PELTELOR.ElreVia.Utilities.IDownloadInfo GetOfflineBootProjectInfo(System.Guid applicationGuid);

        PELTELOR.ElreVia.Core.IApplicationContent BuildApplicationContentFromUpload(byte[] arrbytDevContent, bool bMotorola, bool bByteSupport);

        ILanguageModelBuilder CreateLanguageModelBuilder();

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetVarReference(string stRef);

        PELTELOR.ElreVia.Core.LanguageModel.IVariable GetVariable(string arg0, bool arg1);

        void CreateBootDuplicate(System.Guid applicationGuid);

        PELTELOR.ElreVia.Utilities.IDownloadInfo GetOnlineBootProjectInfo(System.Guid applicationGuid);

        bool GenerateCode(System.Guid applicationGuid, bool bOnlineChange, bool arg2);

        bool IsUpToDate(System.Guid applicationGuid, out bool bUnknownVariables);

        bool CanConvertRaw(byte[] raw, PELTELOR.ElreVia.Core.LanguageModel.IType ltype, System.Guid applicationGuid, PELTELOR.ElreVia.Core.LanguageModel.ByteOrder eByteOrder);

        object CreateTypifier(System.Guid applicationGuid, object scope, bool arg2, bool arg3);

        void OnSaveProjectAs(string stOldPath, string stPath);

        event EventHandler AfterLazyLibraryLoad;
    }
}
