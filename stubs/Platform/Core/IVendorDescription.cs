// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IVendorDescription
    {
        IDeviceFamily GetFamily(int nFamilyId);
        int? VendorId { get; }
    }
}
