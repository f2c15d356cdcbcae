// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.EdsFiles
{
    public enum AccessType
    {
        Write,
        Read,
        Const,
        NotExist,
        ReadOnly,
        none,
        CONST,
        RO,
        RW,
        RWR,
        RWW,
        WO,
        wo,
        WriteOnly
    }
}
