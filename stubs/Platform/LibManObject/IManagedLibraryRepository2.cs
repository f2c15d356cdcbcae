// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LibManObject
{
    public interface IManagedLibraryRepository2 : IManagedLibraryRepository
    {
        string GetFilePath(IManagedLibrary effectiveResolution);
    }
}
