// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceDescriptionConverter2 : PELTELOR.ElreVia.DeviceObject.IDeviceDescriptionConverter
    {
        void CleanUp();

        bool Import(System.IO.Stream stream, string stStreamName, PELTELOR.ElreVia.DeviceObject.DeviceConverterNotificationHandler handler);
    }
}
