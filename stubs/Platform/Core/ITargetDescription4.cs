// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITargetDescription4 : PELTELOR.ElreVia.Core.ITargetDescription3
    {
        PELTELOR.ElreVia.Core.RuntimeEncryptionSupport Encryption { get; set; }

        PELTELOR.ElreVia.Core.Online.BlockDriverType RuntimeBlockDriver { get; set; }

        PELTELOR.ElreVia.Core.Online.BlockDriverType GatewayBlockDriver { get; set; }

        uint RtsMaxChannels { get; set; }

        byte ByteOrder { get; set; }

        short GwRtsNsVersion { get; set; }

        uint GwClientGwVersion { get; set; }

        uint Flags { get; set; }

        string SerialNumber { get; set; }

        void SetOemData(byte[] abyOemData);
    }
}
