/*
 * Numbered identifiers for trace configuration dialog elements and commands, used to address them
 * when showing, enabling or reporting.
 */
namespace PELTELOR.ElreVia.Trace.Configuration
{
	public enum EditorPosition
	{
		Undefined = 0,
		TraceRecord = 1,
		Diagrams = 2,
		AddVariable = 3,
		DeleteVariable = 4,
		AddNewVariable = 5,
		AddExistingVariable = 6,
		AssignToDiagram = 7,
		Delete = 8,
		Cut = 9,
		Copy = 10,
		Paste = 11,
		AddDiagram = 12,
		DeleteDiagram = 13,
		ResetAppearance = 14,
	}
}
