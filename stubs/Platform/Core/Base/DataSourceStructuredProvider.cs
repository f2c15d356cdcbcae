// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Base
{
    public enum DataSourceStructuredProvider
    {
        Both
    }
}
