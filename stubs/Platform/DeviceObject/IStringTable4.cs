// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IStringTable4 : IStringTable3
    {
        bool ResolveString(string arg0, string stLanguage, string arg2, string empty, out string stValue);
    }
}
