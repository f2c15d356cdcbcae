// Stand-in for the platform's ITargetDescription interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ITargetDescription
    {
        PELTELOR.ElreVia.Core.Online.ITargetIdent Ident { get; }

        PELTELOR.ElreVia.Core.Online.IDeviceAddress Address { get; }

        PELTELOR.ElreVia.Core.Online.IDeviceAddress ParentAddress { get; }

        string Name { get; }

        System.Collections.Hashtable Properties { get; }

        bool LockToCache { get; set; }

        string TypeName { get; }

        string SerialNumber { get; set; }

        uint RtsMaxChannels { get; set; }

        uint Flags { get; set; }

        byte ByteOrder { get; set; }

        short GwRtsNsVersion { get; set; }

        uint GwClientGwVersion { get; set; }

        PELTELOR.ElreVia.Core.Online.BlockDriverType GatewayBlockDriver { get; set; }

        PELTELOR.ElreVia.Core.Online.BlockDriverType RuntimeBlockDriver { get; set; }

        PELTELOR.ElreVia.Core.RuntimeEncryptionSupport Encryption { get; set; }

        byte[] AccessOemData();

        void SetOemData(byte[] data);
    }
}
