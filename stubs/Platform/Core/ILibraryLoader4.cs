// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLoader4 : PELTELOR.ElreVia.LibManObject.ILibraryLoader3
    {
    }
}
