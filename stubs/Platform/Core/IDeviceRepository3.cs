// Stand-in for the platform (declared from what its callers and its implementer use).
using System.IO;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceRepository3 : IDeviceRepository2
    {
        IVendorDescription LoadVendorDescription(string stFile);

        IVendorDescription LoadVendorDescription(Stream stream, string stSourcePath);

        IVendorDescription ImportVendorDescription(string stFile, IRepositorySource src);

        IVendorDescription ImportVendorDescription(Stream stream, IRepositorySource src, string stSourcePath);

        void RemoveVendorDescription(int nVendorId, IRepositorySource src);

        IVendorDescription GetVendorDescription(int nVendorId);

        IVendorDescription GetVendorDescription(int nVendorId, out IRepositorySource src);

        IVendorDescription[] GetAllVendorDescriptions();

        IVendorDescription[] GetAllVendorDescriptions(IRepositorySource src);

        IDeviceFamily GetDeviceFamily(string stFamily);

        event DescriptionEventHandler DescriptionUpdated;

        event DescriptionEventHandler DescriptionInstalled;

        event DescriptionEventHandler DescriptionUninstalled;
    }
}
