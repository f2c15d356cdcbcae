// Stand-in for the platform (declared from what its callers use).
using System.IO;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceDescriptionConverter
    {
        int DeviceDescriptionCount { get; }

        string GetDeviceDescription(int nIndex, Stream stream);

        bool Import(Stream stream, string stStreamName);
    }
}
