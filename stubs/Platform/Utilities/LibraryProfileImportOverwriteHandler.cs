// Stand-in for the platform: asked, when an imported library profile entry meets an existing one,
// whether the new entry replaces it.
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Utilities
{
    public delegate bool LibraryProfileImportOverwriteHandler(PELTELOR.ElreVia.LibManObject.ILibraryProfileEntry existingEntry, PELTELOR.ElreVia.LibManObject.ILibraryProfileEntry newEntry);
}
