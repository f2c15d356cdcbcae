// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryRepository4 : PELTELOR.ElreVia.Utilities.IManagedLibraryRepository3
    {
    }
}
