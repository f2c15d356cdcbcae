// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IStructuredView4 : IStructuredView3
    {
        void CopyToStream(ISVNode[] nodes, Stream outStream, Guid gUID_COMPACTXMLARCHIVEWRITER, Profile profile, string stProfileName, bool arg5, StructuredViewCopyNodeEventHandler arg6, IArchiveReporter archiveReporter);
    }
}
