// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Logging;

namespace PELTELOR.ElreVia.Breakpoints
{
    public interface IBPManager5 : IBPManager4
    {
    }
}
