// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLoader10 : PELTELOR.ElreVia.Core.ILibraryLoader9
    {
        event System.EventHandler<PELTELOR.ElreVia.Core.LibrarySetChangedEventArgs> LibrarySetChanged;

        void ParseDisplayName(string sLibName, out string sName, out string sVersion, out string sManufacturer);

        System.Collections.Generic.IEnumerable<string> GetReferencedLibraries(int nProjectHandle, System.Guid ioApplication, string arg2, string arg3, bool arg4, bool arg5);
    }
}
