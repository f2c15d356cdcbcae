// Stand-in for the platform's online application info as the online manager fills it from the
// device's reply.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineApplicationInfo : IOnlineApplicationInfo
    {
        public string ProjectName { get; set; }

        public string Version { get; set; }

        public string Author { get; set; }

        public string Description { get; set; }

        public string Profile { get; set; }

        public string CompilerVersion { get; set; }

        public DateTime LastModification { get; set; }
    }
}
