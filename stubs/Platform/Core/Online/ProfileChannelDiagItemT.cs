// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
    public class ProfileChannelDiagItemT
    {
        public IEnumerable<ProfileExtChannelDiagItemT> ExtChannelDiagList { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.IHelp Help { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.IName Name { get; set; }
    }
}
