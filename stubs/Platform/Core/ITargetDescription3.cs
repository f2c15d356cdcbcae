// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITargetDescription3 : PELTELOR.ElreVia.Core.ITargetDescription2
    {
        PELTELOR.ElreVia.Core.Online.IDeviceAddress Address { get; }

        string BlockDriverAddress { get; set; }

        PELTELOR.ElreVia.Core.Online.BlockDriverType BlockDriver { get; set; }

        string VendorName { get; set; }

        string TypeName { get; }

        string Name { get; }
    }
}
