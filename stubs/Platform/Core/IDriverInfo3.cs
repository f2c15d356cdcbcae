// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDriverInfo3 : PELTELOR.ElreVia.DeviceObject.IDriverInfo2
    {
        bool DeviceScanSupported { get; }
    }
}
