// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Breakpoints
{
    public interface IBPManager5 : PELTELOR.ElreVia.Logging.IBPManager4
    {
    }
}
