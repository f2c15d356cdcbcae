// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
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
