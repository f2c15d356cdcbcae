// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum EParamState
    {
        epsFound,
        epsNotFound,
        epsReference,
        epsIllegalString,
        epsIllegalParam,
        OK,
        INVALID,
        NOTFOUND,
        NOTSUPPORTED,
        TYPENOTSUPPORTED
    }
}
