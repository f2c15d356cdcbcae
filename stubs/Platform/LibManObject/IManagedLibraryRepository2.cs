// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface IManagedLibraryRepository2 : PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository
    {
        string GetFilePath(PELTELOR.ElreVia.LibManObject.IManagedLibrary effectiveResolution);
    }
}
