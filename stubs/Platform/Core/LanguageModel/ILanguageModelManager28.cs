// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager28 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager27
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventArgs> SignatureDeleted;

        event System.EventHandler<PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventArgs> SignatureInserted;

        event System.EventHandler<PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventArgs> SignatureChanged;

        object CompiledPOUChanged { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetReferenceContextIfAvailable(System.Guid applicationGuid);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetVarReference(string cIdString);

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetCompileContext(System.Guid applicationGuid);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetVarReference(System.Guid applicationGuid, string data);

        void FindSignature(System.Guid objectGuid, out PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext cc);

        bool ExecutionpointLoggingEnabled(System.Guid appGuid);

        object CreateLanguageModelBuilder();

        object CreateTypifier(System.Guid applicationGuid, object scope, bool arg2, bool arg3);

        void GetDownloadIds(System.Guid activeApplicationGuid, ref System.Guid compileId, ref System.Guid downloadId);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext[] AllPreCompileContexts(bool arg0, bool arg1);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext GetPrecompileContext(System.Guid empty);

        bool IsUpToDate(System.Guid objectGuid, out bool lmPendingCalls);
    }
}
