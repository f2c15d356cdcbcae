// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ILanguageModelMgr
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext> LibraryContexts { get; }

        object TypeInfo { get; }

        int PendingLibrariesInLoadQueue { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetVarReference(string sWatchExpr);

        PELTELOR.ElreVia.Core.LanguageModel.IScanner CreateScanner(string operandExpr, bool arg1, bool arg2, bool arg3, bool arg4);

        PELTELOR.ElreVia.Core.LanguageModel.IParser CreateParser(PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner);

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetCompileContext(System.Guid parentObjectGuid);

        object GetPrecompileContext(System.Guid parentObjectGuid);

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetReferenceContextIfAvailable(System.Guid objectGuid);

        void PutLanguageModel(PELTELOR.ElreVia.TraceObject.ITraceObject7 arg0, bool arg1);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext GetPrecompileContextOfSignature(object contextSignature);

        object FindSignaturesByName(object projectHandle, object objectGuid, string text);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetVarReference(object onlineApplication, string stExpression);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetFlowVarReference(string stExpression, string instancePath, long lPosition);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindSignature(System.Guid parentObjectGuid, out PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext ctx);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature GetSignatureForPrecompileID(int precompileParentId);

        bool Compile(System.Guid applicationGuid);

        bool IsUpToDate(System.Guid applicationGuid, out bool bCompiled);

        void GetDownloadIds(System.Guid applicationGuid, out System.Guid gdLast1, out System.Guid gdLast2);

        object GetConverterFromIEC();

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetVarReference(System.Guid gdOnlineApplication, string arg1, string arg2, int arg3, System.Guid empty);

        bool IsHiddenSignature(PELTELOR.ElreVia.Core.LanguageModel.ISignature sign, PELTELOR.ElreVia.Core.LanguageModel.GUIHidingFlags hidingflags);

        bool IsHiddenVariable(PELTELOR.ElreVia.Core.LanguageModel.IVariable var, PELTELOR.ElreVia.Core.LanguageModel.GUIHidingFlags hidingflags);

        object CreateTypifier(object onlineApplication, int arg1, bool arg2, bool arg3);

        System.Guid GetApplicationGuidByName(string arg0);

        PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode arg2);

        int CalculatePointerSize(System.Guid appGuid);

        object[] CheckInterfaceLibraryCompatibility(PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext context1, PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext context2);

        void ProcessQueuedLibraryPreCompileContexts(bool arg0);
    }
}
