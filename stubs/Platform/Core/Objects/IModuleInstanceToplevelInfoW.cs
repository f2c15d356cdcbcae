// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IModuleInstanceToplevelInfoW : PELTELOR.ElreVia.Core.IModuleInstanceToplevelInfo
    {
        void SetTaskName(EStandardTask task, string stName);

        void SetHomeLocation(string stPath);
    }
}
