// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public class FileCommandCategory
    {
        public static Guid Guid { get; set; }
    }
}
