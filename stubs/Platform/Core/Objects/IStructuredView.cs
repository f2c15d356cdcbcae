// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IStructuredView
    {
        ISVNode[] Children { get; }

        event SVNodeRenamedEventHandler NodeRenamed;

        event SVNodeMovedEventHandler NodeMoved;

        event SVNodeModifiedEventHandler NodeModified;

        event SVNodeEventHandler NodeLoaded;

        event SVNodeEventHandler NodeRemoved;

        event SVNodeEventHandler NodeAdded;

        int ProjectHandle { get; }

        Guid StructuredViewGuid { get; }

        ISVNode GetNode(Guid folderObjectGuid);

        void PasteFromStream(ISVNode svDestNode, Stream stream, object arg2, object arg3);

        void CopyToStream(ISVNode[] svNodes, Stream stream, bool recursive);

        void AddObject(Guid folderObjectGuid, IFolderObject folder, string strFolderName);

        void Remove(object sel);
    }
}
