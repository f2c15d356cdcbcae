// Stand-in for the platform (declared from what its callers use): the kind of a processor register.
// General and GPR name the general purpose registers, Float, Floating and FGPR the floating point
// registers, as the back ends call them.
namespace PELTELOR.ElreVia.Core
{
    public enum RegisterType
    {
        Void = 0,
        General = 1,
        GPR = General,
        Float = 2,
        Floating = Float,
        FGPR = Float,
        Boolean = 3
    }
}
