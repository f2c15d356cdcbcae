// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IManagedLibraryRepository3 : IManagedLibraryRepository2
    {
        Stream OpenLibraryProfileStream();

        Stream CreateLibraryProfileStream();
    }
}
