// Stand-in for the platform's device object: the information of a device description (name,
// vendor, description, order number, additional files).
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceInfoData : IDeviceInfo
    {
        public DeviceInfoData(string stName, string stVendor, string stDescription, string stOrderNumber, Dictionary<string, string> files)
        {
            Name = stName ?? string.Empty;
            Vendor = stVendor ?? string.Empty;
            Description = stDescription ?? string.Empty;
            OrderNumber = stOrderNumber ?? string.Empty;
            AdditionalFiles = new DeviceFileReferenceCollection(files ?? new Dictionary<string, string>());
        }

        public string Name { get; private set; }

        public IRepositoryFileReferenceCollection AdditionalFiles { get; private set; }

        public string Vendor { get; private set; }

        public string Custom
        {
            get { return string.Empty; }
        }

        public string Description { get; private set; }

        public string OrderNumber { get; private set; }

        public int[] Categories
        {
            get { return new int[0]; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string[] Families
        {
            get { return new string[0]; }
        }
    }
}
