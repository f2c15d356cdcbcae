// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject5 : PELTELOR.ElreVia.Core.Online.IOnlineApplicationObject4
    {
        System.Guid ApplicationGuid { get; }

        string ApplicationName { get; }

        System.Guid DeviceGuid { get; }

        PELTELOR.ElreVia.Core.Online.IBootApplicationSettings BootApplicationSettings { get; }

        bool TargetSupportsBootApplicationOnDownload { get; }
    }
}
