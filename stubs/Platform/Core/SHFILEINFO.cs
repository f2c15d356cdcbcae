// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class SHFILEINFO
    {
        public SHFILEINFO()
        {
        }
        public IntPtr hIcon { get; set; }
    }
}
