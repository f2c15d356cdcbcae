// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ITraceMgrInfo4 : PELTELOR.ElreVia.Utilities.ITraceMgrInfo3
    {
        bool IsEqualTo(PELTELOR.ElreVia.Core.Online.ITraceMgrInfo other);
    }
}
