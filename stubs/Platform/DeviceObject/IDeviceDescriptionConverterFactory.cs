// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceDescriptionConverterFactory
    {
        string Name { get; }

        string FileFilter { get; }

        IDeviceDescriptionConverter Create();
    }
}
