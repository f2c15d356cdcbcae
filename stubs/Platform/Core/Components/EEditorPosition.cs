// Stand-in for the platform (declared from what its callers use): the fields of the trend recording
// editor that a message or a cross reference points at. The refactoring names the same fields
// PositionVarList and PositionRecordingCondition.
namespace PELTELOR.ElreVia.Core.Components
{
    public enum EEditorPosition : long
    {
        epVariables = 1,
        epRecordCondition = 2,
        PositionVarList = epVariables,
        PositionRecordingCondition = epRecordCondition,
        EP_BEFORE_SELECTED_VARIABLE = 3,
        EP_REPLACE_SELECTED_VARIABLE = 4
    }
}
