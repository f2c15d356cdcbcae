// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITargetDescription2 : PELTELOR.ElreVia.Core.Online.ITargetDescription
    {
        PELTELOR.ElreVia.Core.Online.ITargetIdent Ident { get; }

        string TypeName { get; }

        PELTELOR.ElreVia.Core.Online.IDeviceAddress Address { get; }

        string VendorName { get; set; }
    }
}
