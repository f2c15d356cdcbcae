// Stand-in for the platform: the identification of a device description (its type, id and version).
namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceIdentification
    {
        int Type { get; }

        string Id { get; }

        string Version { get; }
    }
}
