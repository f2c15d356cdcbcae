// Stand-in for the platform's device object: the string table of a device, which makes string
// references; a reference resolves to its default text (the stand-in keeps no translations).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceStringTable : IStringTable2
    {
        public IStringRef CreateStringRef(string stNamespace, string stIdentifier, string stDefault)
        {
            return new DeviceStringRef(stNamespace, stIdentifier, stDefault);
        }

        public bool ResolveString(string stNamespace, string stIdentifier, string stDefault, out string stValue)
        {
            stValue = string.IsNullOrEmpty(stDefault) ? stIdentifier : stDefault;
            return stValue != null;
        }
    }
}
