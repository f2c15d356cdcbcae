// Stand-in for the platform (declared from what its implementer holds): packs the index of a trace
// variable into an editor position of the trace configuration, and reads it back.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
    public interface IEditorPositionCalculator
    {
        EEditorPosition CalculateEditorPosition(EEditorPosition editorPosition, int iVariableIndex);

        EEditorPosition DetermineEditorPosition(EEditorPosition position, out int iVariableIndex);
    }
}
