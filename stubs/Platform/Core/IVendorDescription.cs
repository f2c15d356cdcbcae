// Stand-in for the platform (declared from what its callers use): a vendor description with its
// device families.
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IVendorDescription
    {
        int VendorId { get; }

        IDeviceFamily GetFamily(int nFamilyId);
    }
}
