// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public enum DataSourceAccessRights
    {
        ReadOnly,
        Constant,
        WriteAppExecuted,
        ReadAppExecuted,
        None,
        ReadAndWrite,
        WriteOnly,
        Write,
        Input
    }
}
