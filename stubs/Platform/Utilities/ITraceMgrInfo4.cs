// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ITraceMgrInfo4 : ITraceMgrInfo3
    {
        bool IsEqualTo(ITraceMgrInfo other);
    }
}
