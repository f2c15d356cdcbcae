// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IManagedLibraryRepository3 : PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository2
    {
        System.IO.Stream OpenLibraryProfileStream();

        System.IO.Stream CreateLibraryProfileStream();
    }
}
