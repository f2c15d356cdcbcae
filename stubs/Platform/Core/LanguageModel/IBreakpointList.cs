// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IBreakpointList : IEnumerable<IBreakpoint>
    {
        IBreakpoint GetByCodePosition(int codeOffset);

        IBreakpoint FindBySourcePosition(object arg0);
        IBreakpoint GetByStepOutPosition(int nCodeOffset, ref IStepInPosition stepInPosition);

        IBreakpoint this[int nIndex] { get; }

        int Count { get; }
    }
}
