// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public interface ITargetDescription3 : ITargetDescription2
    {

        string BlockDriverAddress { get; set; }

        BlockDriverType BlockDriver { get; set; }
    }
}
