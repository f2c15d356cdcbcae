// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IBPMgr
    {
        bool IsSet(PELTELOR.ElreVia.Core.IBP6 arg0);

        void RaiseBreakpointChanged(PELTELOR.ElreVia.Breakpoints.BPEventArgs arg0);
    }
}
