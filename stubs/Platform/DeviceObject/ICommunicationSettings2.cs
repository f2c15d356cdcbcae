// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ICommunicationSettings2 : PELTELOR.ElreVia.Core.ICommunicationSettings
    {
        string Name { get; }

        bool SecureOnlineMode { get; set; }
    }
}
