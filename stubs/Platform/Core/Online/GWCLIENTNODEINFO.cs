// Stand-in for the platform's description of a node that the gateway's native client library
// found: its target, its runtime's channels, byte order, versions and block drivers.
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Core.Online
{
    [StructLayout(LayoutKind.Sequential)]
    public struct GWCLIENTNODEINFO
    {
        public uint Flags;
        public uint TargetType;
        public uint TargetId;
        public uint TargetVersion;
        public uint RtsMaxChannels;
        public uint GwClientGwVersion;
        public short GwRtsNsVersion;
        public byte IntelByteOrder;
        public byte BlkDrvType;
        public byte RtsBlkDrvType;
    }
}
