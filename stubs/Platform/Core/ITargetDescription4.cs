// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface ITargetDescription4 : ITargetDescription3
    {
        RuntimeEncryptionSupport Encryption { get; set; }

        BlockDriverType RuntimeBlockDriver { get; set; }

        BlockDriverType GatewayBlockDriver { get; set; }

        uint RtsMaxChannels { get; set; }

        byte ByteOrder { get; set; }

        short GwRtsNsVersion { get; set; }

        uint GwClientGwVersion { get; set; }

        uint Flags { get; set; }

        string SerialNumber { get; set; }

        void SetOemData(byte[] abyOemData);
    }
}
