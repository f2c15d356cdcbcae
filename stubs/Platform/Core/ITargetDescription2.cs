// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface ITargetDescription2 : ITargetDescription
    {

        string VendorName { get; set; }
    }
}
