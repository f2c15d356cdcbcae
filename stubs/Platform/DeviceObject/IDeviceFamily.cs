// Stand-in for the platform (declared from what its callers use): a device family of a vendor
// description.
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceFamily
    {
        string Name { get; }

        Icon SmallIcon { get; }

        /// <summary>The parent family as "VendorID:FamilyID", or null.</summary>
        string ParentFamily { get; }
    }
}
