// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ILibraryProfileManager
    {
        ILibraryProfileEntry[] GetEntries();

        ILibraryProfileEntry[] GetEntries(string stPlaceholderName);

        void Export(Stream stream, IEnumerable<ILibraryProfileEntry> entries);

        ILibraryProfileEntry Resolve(string stArchiveItemId);
        ILibraryProfileEntry[] Import(Stream stream, LibraryProfileImportOverwriteHandler overwriteHandler);

        ILibraryProfileEntry Resolve(string placeholderName, bool defaultResolution);
    }
}
