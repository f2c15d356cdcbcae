// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    public interface IEditorPositionCalculator
    {
        object CalculateEditorPosition(EmbeddedSubelement alarmTableCell, object arg1, byte arg2);
    }
}
