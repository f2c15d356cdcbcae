// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IManagedLibraryManager7 : PELTELOR.ElreVia.Core.IManagedLibraryManager6
    {
        void MoveBlacklistLibrariesIntoQuarantine(object arg0);
    }
}
