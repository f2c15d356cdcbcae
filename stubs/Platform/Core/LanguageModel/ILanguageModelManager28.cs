// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager28 : ILanguageModelManager27
    {
        event EventHandler<SignatureChangedEventArgs> SignatureDeleted;

        event EventHandler<SignatureChangedEventArgs> SignatureInserted;

        event EventHandler<SignatureChangedEventArgs> SignatureChanged;

        object CompiledPOUChanged { get; set; }

        ICompileContext GetReferenceContextIfAvailable(Guid applicationGuid);

        IVarRef GetVarReference(string cIdString);

        ICompileContext GetCompileContext(Guid applicationGuid);

        IVarRef GetVarReference(Guid applicationGuid, string data);

        void FindSignature(Guid objectGuid, out IPreCompileContext cc);

        bool ExecutionpointLoggingEnabled(Guid appGuid);

        object CreateLanguageModelBuilder();

        object CreateTypifier(Guid applicationGuid, object scope, bool arg2, bool arg3);

        void GetDownloadIds(Guid activeApplicationGuid, ref Guid compileId, ref Guid downloadId);

        IPreCompileContext[] AllPreCompileContexts(bool arg0, bool arg1);

        bool IsUpToDate(Guid objectGuid, out bool lmPendingCalls);
    }
}
