// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    public interface IEditorPositionCalculator
    {
        object CalculateEditorPosition(PELTELOR.ElreVia.Utilities.EmbeddedSubelement alarmTableCell, object arg1, byte arg2);
    }
}
