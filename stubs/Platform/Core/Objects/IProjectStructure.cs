// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The tree of all objects of a project, folders included.</summary>
    public interface IProjectStructure
    {
        int ProjectHandle { get; }

        event EventHandler<PSChangedEventArgs> Changed;

        /// <summary>The node of the object; null when there is none, unless bThrow.</summary>
        IPSNode FindNode(Guid objectGuid, bool bThrow);

        /// <summary>The top-level nodes.</summary>
        IPSNode[] GetNodes();

        void RemoveNodes(IPSNode[] nodes);

        void CopyToStream(IPSNode[] nodes, Stream stream, bool bRecursive);

        void PasteFromStream(Stream stream, Guid archiveReaderGuid, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler);
        void PasteFromStream(PELTELOR.ElreVia.Core.Objects.IPSObjectStream newStream, System.EventHandler<PELTELOR.ElreVia.Core.PSPasteEventArgs> progressHandler, System.EventHandler<PELTELOR.ElreVia.Core.PSPasteConflictEventArgs> conflictHandler, System.EventHandler<PELTELOR.ElreVia.Core.PSPasteSkipEventArgs> skipHandler);
    }
}
