// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IBreakpointList : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint>
    {
        PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint GetByCodePosition(int arg0);

        PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint FindBySourcePosition(object arg0);
        PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint GetByStepOutPosition(int nCodeOffset, ref PELTELOR.ElreVia.Core.IStepInPosition stepInPosition);

        PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint this[int nIndex] { get; }
    }
}
