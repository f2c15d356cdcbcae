// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager24 : ILanguageModelManager23
    {
        void GetDownloadIds(Guid applicationGuid, ref Guid code, ref Guid data);

        IEnumerable<ISignature> GetAllMethods(ISignature2 signature, object applicationGuid);

        PELTELOR.ElreVia.Core.Messages.IMessage[] CheckInterfaceLibraryCompatibility(IPreCompileContext context1, IPreCompileContext context2);

        bool IsHiddenVariable(ISignature signature, IVariable variable, GUIHidingFlags flags, ISignature signCurrent);
    }
}
