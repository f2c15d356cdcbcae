// Stand-in for the platform's IProvideDeviceCredentialsArgs interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IProvideDeviceCredentialsArgs
    {
        PELTELOR.ElreVia.Core.Online.IDeviceAddress Address { get; }

        System.Guid DeviceObjectGuid { get; }

        int DeviceObjectProjectHandle { get; }

        PELTELOR.ElreVia.Core.Credentials Credentials { get; set; }

        string ObjectName { get; set; }

        uint ObjectRights { get; set; }

        PELTELOR.ElreVia.Core.CredentialsType SupportedCredentialTypes { get; }
    }
}
