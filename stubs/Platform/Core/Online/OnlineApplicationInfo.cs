// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineApplicationInfo
    {
        public OnlineApplicationInfo()
        {
        }
        public object CompilerVersion { get; set; }

        public object Profile { get; set; }

        public object Description { get; set; }

        public object Author { get; set; }

        public DateTime LastModification { get; set; }

        public object Version { get; set; }

        public object ProjectName { get; set; }
    }
}
