// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceDescriptionConverter
    {
        int DeviceDescriptionCount { get; }

        string GetDeviceDescription(int nIndex, System.IO.Stream stream);

        bool Import(System.IO.Stream stream, string stStreamName);
    }
}
