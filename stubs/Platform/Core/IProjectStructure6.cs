// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProjectStructure6 : PELTELOR.ElreVia.Core.IProjectStructure5
    {
        void PasteFromStream(PELTELOR.ElreVia.Core.Objects.IPSObjectStream newStream, System.EventHandler<PELTELOR.ElreVia.Core.PSPasteEventArgs> progressHandler, System.EventHandler<PELTELOR.ElreVia.Core.PSPasteConflictEventArgs> conflictHandler, System.EventHandler<PELTELOR.ElreVia.Core.PSPasteSkipEventArgs> skipHandler);

        PELTELOR.ElreVia.Core.Objects.IPSObjectStream CreateObjectStream();

        PELTELOR.ElreVia.Core.INode FindNode(System.Guid guidObject, bool arg1);

        void RemoveNodes(object[] arg0);
    }
}
