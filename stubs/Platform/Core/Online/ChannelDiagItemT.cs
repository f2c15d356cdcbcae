// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class ChannelDiagItemT
    {
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Online.ExtChannelDiagItemT> ExtChannelDiagList { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.IHelp Help { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.IName Name { get; set; }
    }
}
