// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IX509UIService2 : PELTELOR.ElreVia.Core.Security.IX509UIService
    {
    }
}
