// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IStructuredView7 : IStructuredView6
    {
        void PasteFromStream(ISVNode destSVNode, Stream stream, Guid gUID_BINARYARCHIVEREADER, StructuredViewPasteNodeEventHandler progressHandler, StructuredViewPasteConflictEventHandler conflictHandler, StructuredViewPasteSkipEventHandler skipHandler, PasteFolderHandling pasteFolderHandling_Default);
    }
}
