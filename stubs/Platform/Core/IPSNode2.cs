// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IPSNode2 : PELTELOR.ElreVia.Core.Objects.IPSNode
    {
        void PasteFromStream(PELTELOR.ElreVia.Core.Objects.IPSObjectStream newStream, System.EventHandler<PELTELOR.ElreVia.Core.PSPasteEventArgs> progressHandler, System.EventHandler<PELTELOR.ElreVia.Core.PSPasteConflictEventArgs> conflictHandler, System.EventHandler<PELTELOR.ElreVia.Core.PSPasteSkipEventArgs> skipHandler);
    }
}
