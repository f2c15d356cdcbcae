// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager7 : IManagedLibraryManager6
    {
        void MoveBlacklistLibrariesIntoQuarantine(IProgressCallback callback);
    }
}
