// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Logging
{
    public interface IBPManager2 : IBPManager
    {
    }
}
