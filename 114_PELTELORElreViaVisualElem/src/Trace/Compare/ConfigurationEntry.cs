/*
 * Lists the comparable configuration entries grouped as record, variables, axis, appearance and
 * background. No member has an explicit value, so each value is its position: Undefined is 0 and
 * default, TaskName is 2, and DrawBackground is 47 of 48 members.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare
{
    /// <summary>
    /// Inserting or reordering a member shifts the numeric value of every member after it, for
    /// example adding one before MinVal moves MinVal from 30 to 31.
    /// </summary>
    public enum ConfigurationEntry
    {
        Undefined,
        Comment,

        // Section "Record"
        TaskName,
        TriggerEnabled,
        TriggerVariable,
        TriggerLevel,
        TriggerEdge,

        PostTriggerSamples,
        Condition,
        EveryNCycles,
        Autostart,

        Microseconds,
        AdditionalRuntimeBufferForNMilliseconds,


        // Section "Variables"
        VariableName,

        GraphColor,
        GraphStyleColor,
        PointType,
        LineType,

        MaxWarningArea,
        ActivateMaxWarning,
        MaxColor,
        MaxStyleColor,
        MinWarningArea,
        ActivateMinWarning,
        MinColor,
        MinStyleColor,

        VisibilityVariableName,
        LineStyle,
        LineWidth,
        Mode,


        // Section "Axis"
        MinVal,
        MaxVal,
        Range,
        DrawDescription,
        Description,
        Color,
        Font,
        DrawGrid,
        GridColor,

        TickMarkFixedSpacing,
        TickMarkFixedDistance,
        TickMarkFixedSubdivisions,


        // Section "Appearance of the axis, the background and the grid"
        GridStyleColor,
        StyleFont,

        // Section "Background"
        BgColor,
        UseBgColor,
        BgStyleColor,
        DrawBackground
    }
}
