// Stand-in for the platform: asks whether an imported library profile entry replaces an existing
// one, telling default resolutions apart.
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Utilities
{
    public delegate bool LibraryProfileImportOverwriteHandler2(ILibraryProfileEntry existingEntry, ILibraryProfileEntry newEntry, bool bDefaultResolution);
}
