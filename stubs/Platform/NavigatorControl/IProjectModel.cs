// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface IProjectModel
    {
        event EventHandler<ProjectModelNodeEventArgs> NodeRenamed;

        event EventHandler<ProjectModelNodeEventArgs> NodeMoved;

        event EventHandler<ProjectModelNodeEventArgs> NodeModified;

        event EventHandler<ProjectModelNodeEventArgs> NodeLoaded;

        event EventHandler<ProjectModelNodeEventArgs> NodeRemoved;

        event EventHandler<ProjectModelNodeEventArgs> NodeAdded;

        void Remove(IProjectModelNode[] arg0);

        void PasteFromStream(IProjectModelNode destinationNode, Stream stream, bool bCut, out bool objectsWereSkipped);

        void CopyToStream(IProjectModelNode[] nodes, Stream stream, bool bCut, bool bForceTextual);

        IProjectModelNode GetNode(Guid objectGuid);

        void Dispose();

        IEnumerable<IProjectModelNode> GetNodes();
    }
}
