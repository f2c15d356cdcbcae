// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Device
{
    public class DescriptionDevicesStrings
    {
        public DescriptionDevicesStrings()
        {
        }
        public IList<object> dictLanguages { get; set; }

        public string stNamespace { get; set; }
    }
}
