// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLoader7 : ILibraryLoader6
    {
    }
}
