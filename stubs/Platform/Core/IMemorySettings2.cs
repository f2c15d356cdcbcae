// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface IMemorySettings2 : IMemorySettings
    {
        IArea CreateArea(PELTELOR.ElreVia.Core.Objects.DataSegmentFlags flags, PELTELOR.ElreVia.Core.Objects.KindOfArea kind, int nSize, int arg3, int arg4, int maxAreaSize);
    }
}
