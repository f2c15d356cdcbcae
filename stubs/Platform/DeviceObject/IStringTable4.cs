// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IStringTable4 : IStringTable3
    {
        bool ResolveString(string stNamespace, string stLanguage, string stIdentifier, string stDefault, out string stValue);
    }
}
