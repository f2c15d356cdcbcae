// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IProjectStructure6 : IProjectStructure5
    {
        void PasteFromStream(IPSObjectStream newStream, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler);

        IPSObjectStream CreateObjectStream();

        void RemoveNodes(object[] arg0);
    }
}
