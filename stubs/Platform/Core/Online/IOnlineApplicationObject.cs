// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplicationObject
    {
        System.Guid DeviceGuid { get; }

        System.Guid ParentApplicationGuid { get; }

        System.Guid ApplicationGuid { get; }

        string Name { get; }
    }
}
