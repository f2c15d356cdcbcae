// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDeviceManagerBuffer
    {
        System.Collections.Generic.IList<System.Guid> DeviceGuids { get; }
    }
}
