// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface IStyleUtilities3 : IStyleUtilities2
    {
        string GetDefaultStyleDisplayName();

        string GetDefaultStyleDisplayNameDeviceDependent(PELTELOR.ElreVia.Core.Objects.IMetaObject mo);
    }
}
