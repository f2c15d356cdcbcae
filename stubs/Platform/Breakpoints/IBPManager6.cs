// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Breakpoints
{
    public interface IBPManager6 : PELTELOR.ElreVia.Breakpoints.IBPManager5
    {
    }
}
