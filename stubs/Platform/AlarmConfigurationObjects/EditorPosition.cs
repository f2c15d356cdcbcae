// Stand-in for the platform's alarm configuration interfaces: a position in the editor of an alarm
// object. The low byte names a field of an observation; a table position (see
// IEditorPositionCalculator) holds the column above it, the row identifier in the next 32 bits and
// the embedded subelement above those; ErrorPositionTypeCompiler marks a position the compiler reports.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public enum EditorPosition : long
    {
        Undefined = 0,
        OutOfAreaObservationExpression = 1,
        OutOfAreaObservationLowerBound = 2,
        OutOfAreaObservationUpperBound = 3,
        OutOfAreaObservationHysteresis = 4,
        ForbiddenAreaObservationExpression = 5,
        ForbiddenAreaObservationLowerBound = 6,
        ForbiddenAreaObservationUpperBound = 7,
        ForbiddenAreaObservationHysteresis = 8,
        GlobalTextList = 9,
        ErrorPositionTypeCompiler = 1L << 56
    }
}
