// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public enum ECatCmdTransition
    {
        BI,
        IB,
        II,
        IP,
        OI,
        OP,
        OS,
        PI,
        PO,
        PP,
        PS,
        SI,
        SO,
        SP,
        SS
    }
}
