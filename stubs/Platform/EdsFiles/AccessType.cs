// Stand-in for the platform's EDS file library: the access type of an object dictionary entry
// (AccessType= of an EDS entry). The callers spell some values in several ways; each spelling
// names one value.
namespace PELTELOR.ElreVia.EdsFiles
{
    public enum AccessType
    {
        none,
        CONST,
        RO,
        WO,
        RW,
        RWR,
        RWW,
        NotExist = none,
        Const = CONST,
        ReadOnly = RO,
        Read = RO,
        WriteOnly = WO,
        wo = WO,
        Write = WO
    }
}
