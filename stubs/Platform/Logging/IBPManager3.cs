// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Logging
{
    public interface IBPManager3 : IBPManager2
    {
    }
}
