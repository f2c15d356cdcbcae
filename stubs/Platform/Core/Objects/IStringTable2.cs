// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IStringTable2 : IStringTable
    {
        bool ResolveString(string stNamespace, string stIdentifier, string stDefault, out string stValue);
    }
}
