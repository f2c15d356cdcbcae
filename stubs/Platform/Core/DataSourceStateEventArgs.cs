// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class DataSourceStateEventArgs : EventArgs
    {
        public Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }
    }
}
