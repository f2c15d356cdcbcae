/*
 * Targets for ShowError in the trend advanced dialog; Undefined is 0.
 */
namespace PELTELOR.ElreVia.VisualElem.Trend.Advanced
{
    public enum EditorPosition
    {
        Undefined,
        AdditionalRuntimeBufferForNMilliseconds,
        EveryNCycles
    }
}
