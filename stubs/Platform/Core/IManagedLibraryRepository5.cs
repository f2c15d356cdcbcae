// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryRepository5 : PELTELOR.ElreVia.Core.IManagedLibraryRepository4
    {
        bool OmitUpdateLibraryBrowserCache { get; set; }
    }
}
