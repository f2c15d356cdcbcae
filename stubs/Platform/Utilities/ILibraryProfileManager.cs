// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ILibraryProfileManager
    {
        PELTELOR.ElreVia.LibManObject.ILibraryProfileEntry[] GetEntries();

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.LibManObject.ILibraryProfileEntry> GetEntries(object placeholderName);

        void Export(System.IO.Stream stream, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.LibManObject.ILibraryProfileEntry> entries);

        PELTELOR.ElreVia.LibManObject.ILibraryProfileEntry Resolve(string stArchiveItemId);
        PELTELOR.ElreVia.LibManObject.ILibraryProfileEntry[] Import(System.IO.Stream stream, PELTELOR.ElreVia.Utilities.LibraryProfileImportOverwriteHandler overwriteHandler);

        PELTELOR.ElreVia.LibManObject.ILibraryProfileEntry Resolve(string placeholderName, bool defaultResolution);
    }
}
