// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public interface IMemorySettings
    {
        void AddArea(IArea area);

        IArea CreateArea(object arg0, object notSpecified, int arg2, int arg3, int arg4);
    }
}
