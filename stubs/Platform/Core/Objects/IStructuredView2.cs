// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IStructuredView2 : IStructuredView
    {
        void CopyToStream(ISVNode[] nodes, Stream stream, Guid archiveWriterGuid, bool bRecursive, StructuredViewCopyNodeEventHandler copyHandler);

        void PasteFromStream(ISVNode destNode, Stream stream, Guid archiveReaderGuid, StructuredViewPasteNodeEventHandler progressHandler, StructuredViewPasteConflictEventHandler conflictHandler, StructuredViewPasteSkipEventHandler skipHandler);
    }
}
