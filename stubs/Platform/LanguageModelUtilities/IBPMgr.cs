// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IBPMgr
    {
        bool IsSet(IBP6 arg0);

        void RaiseBreakpointChanged(BPEventArgs arg0);
    }
}
