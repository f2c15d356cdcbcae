// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IMemorySettings
    {
        void AddArea(PELTELOR.ElreVia.Utilities.IArea area);

        PELTELOR.ElreVia.Utilities.IArea CreateArea(object arg0, object notSpecified, int arg2, int arg3, int arg4);
    }
}
