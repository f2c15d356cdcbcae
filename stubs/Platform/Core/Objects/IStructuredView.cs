// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IStructuredView
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.ISVNode> Children { get; }

        event PELTELOR.ElreVia.Core.Objects.SVNodeRenamedEventHandler NodeRenamed;

        event PELTELOR.ElreVia.Core.Objects.SVNodeMovedEventHandler NodeMoved;

        event PELTELOR.ElreVia.Core.Objects.SVNodeModifiedEventHandler NodeModified;

        event PELTELOR.ElreVia.Core.Objects.SVNodeEventHandler NodeLoaded;

        event PELTELOR.ElreVia.Core.Objects.SVNodeEventHandler NodeRemoved;

        event PELTELOR.ElreVia.Core.Objects.SVNodeEventHandler NodeAdded;

        int ProjectHandle { get; }

        System.Guid StructuredViewGuid { get; }

        PELTELOR.ElreVia.Core.Objects.ISVNode GetNode(System.Guid folderObjectGuid);

        void PasteFromStream(PELTELOR.ElreVia.Core.Objects.ISVNode svDestNode, System.IO.Stream stream, object arg2, object arg3);

        void CopyToStream(PELTELOR.ElreVia.Core.Objects.ISVNode[] svNodes, System.IO.Stream stream, bool recursive);

        void AddObject(System.Guid folderObjectGuid, PELTELOR.ElreVia.Core.Objects.IFolderObject folder, string strFolderName);

        void Remove(object sel);
    }
}
