// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IReloadedSourceLibraries
    {
        int GetSourceLibraryProjectHandleOrAskForLoad(int compiledProjectHandle);

        int GetCompiledLibraryProjectHandle(int nProjectHandle);

        int GetSourceLibraryProjectHandle(int nCompiledProjectHandle);

        bool HasSourceLibrary(int nCompiledProjectHandle);
    }
}
