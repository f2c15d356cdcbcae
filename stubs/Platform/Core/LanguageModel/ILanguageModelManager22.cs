// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager22 : ILanguageModelManager21
    {
        event EventHandler AfterClearAll;

        bool IsHiddenSignature(ISignature6 sig6, GUIHidingFlags flags);

        ISignature FindSignature(object objectGuid, out IPreCompileContext currentContext);

        void PutLanguageModel(ILanguageModelProvider arg0, bool arg1, bool arg2);

        IPreCompileContext GetPrecompileContextOfSignature(ISignature6 pouSignature);

        bool CanConvertRaw(object rawValue, object baseType, Guid appGuid, ByteOrder order);

        IVarRef GetVarReference(Guid appGuid, object variableName);
    }
}
