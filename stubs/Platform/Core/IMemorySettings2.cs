// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IMemorySettings2 : PELTELOR.ElreVia.Core.IMemorySettings
    {
        PELTELOR.ElreVia.Utilities.IArea CreateArea(object arg0, object notSpecified, int arg2, int arg3, int arg4, int maxAreaSize);
    }
}
