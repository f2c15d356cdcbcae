// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum Reg
    {
        R0,
        R1,
        R7,
        R12,
        R13,
        R15,
        R8,
        R9,
        R10,
        R11,
        R4,
        R5,
        R6,
        R2,
        R3
    }
}
