// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibraryDownloadInfo
    {
        Uri DownloadUrl { get; }

        LibraryType LibraryType { get; }
    }
}
