// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class DeviceDataTable
    {
        public IList<object> Rows { get; set; }

        public IList<object> Columns { get; set; }
    }
}
