// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.External;

namespace PELTELOR.ElreVia.Core
{
    public interface IFileReferenceManager
    {
        IDirectoryList GetDirectoryList(Guid vISUAL_BITMAP_SYSTEM_FOLDER_GUID);
    }
}
