// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface ITargetDescription3 : ITargetDescription2
    {
        IDeviceAddress Address { get; }

        string BlockDriverAddress { get; set; }

        BlockDriverType BlockDriver { get; set; }

        string VendorName { get; set; }

        string TypeName { get; }

        string Name { get; }
    }
}
