// Stand-in for the platform (declared from what its callers use).
using System.IO;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceDescriptionConverter2 : IDeviceDescriptionConverter
    {
        void CleanUp();

        bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler);
    }
}
