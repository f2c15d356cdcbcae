// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.External;

namespace PELTELOR.ElreVia.Core
{
    public interface IFileReferenceManager
    {
        IDirectoryList GetDirectoryList(Guid folderGuid);

        IFileReference CreateExternalFile(string stFileId, int nProjectHandle, Guid objectGuid, bool bEmbedded, Guid fileGuid, string stPath);
    }
}
