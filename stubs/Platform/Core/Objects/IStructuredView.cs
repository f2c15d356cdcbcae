// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A view of a project's objects as a tree, with folders of its own.</summary>
    public interface IStructuredView
    {
        Guid StructuredViewGuid { get; }

        int ProjectHandle { get; }

        /// <summary>The top-level nodes.</summary>
        ISVNode[] Children { get; }

        event SVNodeEventHandler NodeAdded;

        event SVNodeEventHandler NodeRemoved;

        event SVNodeEventHandler NodeLoaded;

        event SVNodeRenamedEventHandler NodeRenamed;

        event SVNodeMovedEventHandler NodeMoved;

        event SVNodeModifiedEventHandler NodeModified;

        /// <summary>The node of the object, or null when the view does not show it.</summary>
        ISVNode GetNode(Guid objectGuid);

        /// <summary>Adds an object at the top level of the view.</summary>
        void AddObject(Guid objectGuid, IObject obj, string stName);

        /// <summary>Removes the nodes with everything below them.</summary>
        void Remove(params ISVNode[] nodes);

        void CopyToStream(ISVNode[] nodes, Stream stream, bool bRecursive);

        /// <summary>Pastes what CopyToStream wrote below the node (at the top level when null).</summary>
        void PasteFromStream(ISVNode destNode, Stream stream, StructuredViewPasteNodeEventHandler progressHandler, StructuredViewPasteConflictEventHandler conflictHandler);
    }
}
