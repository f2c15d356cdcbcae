// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.Core
{
    public interface IX509UIService2 : IX509UIService
    {
    }
}
