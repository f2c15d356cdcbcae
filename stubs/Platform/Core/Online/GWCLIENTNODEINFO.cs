// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class GWCLIENTNODEINFO
    {
        public uint Flags { get; set; }

        public object RtsBlkDrvType { get; set; }

        public object BlkDrvType { get; set; }

        public uint RtsMaxChannels { get; set; }

        public byte IntelByteOrder { get; set; }

        public short GwRtsNsVersion { get; set; }

        public uint GwClientGwVersion { get; set; }

        public object TargetVersion { get; set; }

        public object TargetId { get; set; }

        public object TargetType { get; set; }
    }
}
