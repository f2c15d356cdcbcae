// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IPSNode2 : IPSNode
    {
        void PasteFromStream(PELTELOR.ElreVia.Core.Objects.IPSObjectStream newStream, System.EventHandler<PELTELOR.ElreVia.Core.PSPasteEventArgs> progressHandler, System.EventHandler<PELTELOR.ElreVia.Core.PSPasteConflictEventArgs> conflictHandler, System.EventHandler<PELTELOR.ElreVia.Core.PSPasteSkipEventArgs> skipHandler);
    }
}
