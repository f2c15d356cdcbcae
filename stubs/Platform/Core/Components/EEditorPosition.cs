// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public enum EEditorPosition
    {
        epVariables,
        epRecordCondition,
        PositionVarList,
        PositionRecordingCondition,
        EP_BEFORE_SELECTED_VARIABLE,
        EP_REPLACE_SELECTED_VARIABLE
    }
}
