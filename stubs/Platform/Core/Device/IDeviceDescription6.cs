// Stand-in for the platform (declared from what its callers use): a device description of the
// repository gives the text of its file, which the device object is made from.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceDescription6 : IDeviceDescription5
    {
        /// <summary>The text of the description's file in the repository (empty when it cannot be read).</summary>
        string ReadRawXml();
    }
}
