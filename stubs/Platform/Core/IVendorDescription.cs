// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVendorDescription
    {
        PELTELOR.ElreVia.DeviceObject.IDeviceFamily GetFamily(int nFamilyId);
        int? VendorId { get; }
    }
}
