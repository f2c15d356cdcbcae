// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLoader2 : ILibraryLoader
    {
        int GetProjectHandle(string stLibraryPath);
    }
}
