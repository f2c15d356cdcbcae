// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IStructuredView2 : IStructuredView
    {
        void CopyToStream(ISVNode[] nodes, Stream outStream, Guid gUID_COMPACTXMLARCHIVEWRITER, bool arg3, StructuredViewCopyNodeEventHandler arg4);

        void PasteFromStream(ISVNode destSVNode, Stream stream, Guid gUID_BINARYARCHIVEREADER, StructuredViewPasteNodeEventHandler progressHandler, StructuredViewPasteConflictEventHandler conflictHandler, StructuredViewPasteSkipEventHandler skipHandler);
    }
}
