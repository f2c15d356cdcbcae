// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public class ProfileExtChannelDiagItemT
    {
        public PELTELOR.ElreVia.ProfinetIO.GSDML.IHelp Help { get; set; }

        public ExtChannelAddValueItemT[] ExtChannelAddValue { get; set; }

        public PELTELOR.ElreVia.ProfinetIO.GSDML.IName Name { get; set; }

        public ushort ErrorType { get; set; }

        public uint API { get; set; }
    }
}
