// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface IProjectModel
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ProjectModelNodeEventArgs> NodeRenamed;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ProjectModelNodeEventArgs> NodeMoved;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ProjectModelNodeEventArgs> NodeModified;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ProjectModelNodeEventArgs> NodeLoaded;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ProjectModelNodeEventArgs> NodeRemoved;

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ProjectModelNodeEventArgs> NodeAdded;

        void Remove(PELTELOR.ElreVia.Core.Objects.IProjectModelNode[] arg0);

        void PasteFromStream(PELTELOR.ElreVia.Core.Objects.IProjectModelNode destinationNode, System.IO.Stream stream, bool drop, out bool objectsWereSkipped);

        void CopyToStream(PELTELOR.ElreVia.Core.Objects.IProjectModelNode[] nodes, System.IO.Stream stream, bool drag, bool recursive);

        PELTELOR.ElreVia.Core.Objects.IProjectModelNode GetNode(System.Guid objectGuid);

        void Dispose();

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IProjectModelNode> GetNodes();
    }
}
