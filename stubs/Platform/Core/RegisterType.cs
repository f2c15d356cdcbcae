// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum RegisterType
    {
        Void,
        Float,
        Boolean,
        General,
        Floating,
        FGPR,
        GPR
    }
}
