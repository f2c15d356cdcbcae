// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLoader7 : PELTELOR.ElreVia.LibManObject.ILibraryLoader6
    {
    }
}
