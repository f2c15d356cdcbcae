// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibraryLoader3 : PELTELOR.ElreVia.Core.ILibraryLoader2
    {
        bool ParseDisplayName(string stIf, out string pubId, out string csVer, out string stIfName);

        System.Collections.Generic.IEnumerable<string> GetReferencedLibraries(object handle, System.Guid empty, object arg2, object arg3);
    }
}
