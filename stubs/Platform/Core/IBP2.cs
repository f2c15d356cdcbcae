// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Breakpoints;

namespace PELTELOR.ElreVia.Core
{
    public interface IBP2 : IBP
    {
    }
}
