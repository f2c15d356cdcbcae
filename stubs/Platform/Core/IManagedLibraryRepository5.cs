// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryRepository5 : IManagedLibraryRepository4
    {
        bool OmitUpdateLibraryBrowserCache { get; set; }
    }
}
