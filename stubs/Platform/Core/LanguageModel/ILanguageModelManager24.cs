// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager24
    {
        IEnumerable<IPreCompileContext> LibraryContexts { get; }

        int PendingLibrariesInLoadQueue { get; }

        void GetDownloadIds(Guid applicationGuid, ref Guid code, ref Guid data);

        ICompileContext GetCompileContext(Guid empty);

        IPreCompileContext[] AllPreCompileContexts(bool arg0, bool arg1);

        ISignature FindSignature(object objectGuid, out IPreCompileContext precomp);

        IEnumerable<ISignature> GetAllMethods(ISignature2 arg0, object applicationGuid);

        object[] CheckInterfaceLibraryCompatibility(IPreCompileContext context1, IPreCompileContext context2);

        void ProcessQueuedLibraryPreCompileContexts(bool arg0);
    }
}
