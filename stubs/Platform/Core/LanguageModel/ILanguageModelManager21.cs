// Stand-in for the platform (declared from what its callers use; the members of the interfaces
// it extends are not declared again).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager21 : ILanguageModelManager18
    {
        event Func<object, object, bool> SignatureDeleted;

        event SignatureChangedEventHandler SignatureInserted;

        bool IsHiddenVariable(ISignature6 signature, IVariable variable, GUIHidingFlags flags);

        bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags);

        ISignature6 GetSignatureForPrecompileID(int nPrecompileId);

        IPreCompileContext GetPrecompileContextOfSignature(ISignature signature);

        ISignature[] FindSignaturesByName(int nProjectHandle, Guid objectGuid, string stName);

        ISignature[] FindSignaturesByName(int nProjectHandle, Guid applicationGuid, Guid callingObjectGuid, string stName);

        void ProcessQueuedLibraryPreCompileContexts(bool bWait);

        ISignature2[] GetAllMethods(ISignature6 signature, object applicationGuid);

        IVariable2[] GetAllVariables(ISignature2 signature, Guid applicationGuid);

        object CreateTypifier(Guid applicationGuid, int nSignatureId);
    }
}
