// Stand-in for the platform (declared from what its callers and its implementer use): a list of
// device descriptions.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceCollection : ICollection
    {
        string[] Vendors { get; }

        IDeviceCollection GetDevicesOfVendor(string stVendor);
    }
}
