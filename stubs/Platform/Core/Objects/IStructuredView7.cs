// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IStructuredView7 : IStructuredView6
    {
        void PasteFromStream(ISVNode destSVNode, Stream stream, Guid gUID_BINARYARCHIVEREADER, object arg3, object arg4, Action arg5, PasteFolderHandling pasteFolderHandling_Default);
    }
}
