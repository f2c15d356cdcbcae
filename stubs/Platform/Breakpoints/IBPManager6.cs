// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Breakpoints
{
    public interface IBPManager6 : IBPManager5
    {
    }
}
