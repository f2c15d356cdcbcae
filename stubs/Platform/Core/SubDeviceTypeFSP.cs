// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class SubDeviceTypeFSP
    {
        public IEnumerable<object> Items { get; set; }

        public string ProfileName { get; set; }

        public object SERCOSIIIProfileRevisionNumber { get; set; }
    }
}
