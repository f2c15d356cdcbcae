// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager24
    {
        IPreCompileContext[] LibraryContexts { get; }

        int PendingLibrariesInLoadQueue { get; }

        void GetDownloadIds(Guid applicationGuid, ref Guid code, ref Guid data);

        ICompileContext GetCompileContext(Guid empty);

        IPreCompileContext[] AllPreCompileContexts(bool arg0, bool arg1);

        ISignature FindSignature(object objectGuid, out IPreCompileContext precomp);

        IEnumerable<ISignature> GetAllMethods(ISignature2 arg0, object applicationGuid);

        PELTELOR.ElreVia.Core.Messages.IMessage[] CheckInterfaceLibraryCompatibility(IPreCompileContext context1, IPreCompileContext context2);

        void ProcessQueuedLibraryPreCompileContexts(bool arg0);
    }
}
