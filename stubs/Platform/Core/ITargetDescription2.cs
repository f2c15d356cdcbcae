// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface ITargetDescription2 : ITargetDescription
    {
        ITargetIdent Ident { get; }

        string TypeName { get; }

        IDeviceAddress Address { get; }

        string VendorName { get; set; }
    }
}
