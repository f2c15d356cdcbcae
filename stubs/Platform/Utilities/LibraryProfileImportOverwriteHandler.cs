// Stand-in for the platform: asks whether an imported library profile entry replaces an existing one.
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Utilities
{
    public delegate bool LibraryProfileImportOverwriteHandler(ILibraryProfileEntry existingEntry, ILibraryProfileEntry newEntry);
}
