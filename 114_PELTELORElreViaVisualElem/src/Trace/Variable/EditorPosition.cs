/*
 * Targets for SetEnabled, SetVisible and ShowError, and for LauchInputAssistant's field; Undefined
 * is default 0.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Variable
{
    public enum EditorPosition
    {
        Undefined,
        Variable,
        VisibilityVariable,
        MinWarningArea,
        MinColor,
        MaxWarningArea,
        MaxColor,
        LauchInputAssistantVariable,
        LauchInputAssistantVisibilityVariable,
        DisplayVariableName,
        Description,
        LineStyle,
        LineWidth
    }
}
