// Stand-in for the platform's alarm configuration interfaces: the position of a cell of an embedded
// table of an alarm object.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public interface IEditorPositionCalculator
    {
        EditorPosition CalculateEditorPosition(EmbeddedSubelement subelement, int nSubelementIdentifier, byte byAttributeIdentifier);
    }
}
