// Stand-in for the platform's device object: the attributes of a device description by name
// (null for one it does not name).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceAttributes : IDeviceAttributesCollection
    {
        private readonly Dictionary<string, string> _attributes;

        public DeviceAttributes(Dictionary<string, string> attributes)
        {
            _attributes = attributes;
        }

        public string this[string stName]
        {
            get
            {
                string stValue;
                return _attributes.TryGetValue(stName, out stValue) ? stValue : null;
            }
        }
    }
}
