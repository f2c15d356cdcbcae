/*
 * Enumerations shared by the visual editor: the tab pages of the compound editor, the phases of a
 * drag, the state and error kind of a runtime connection, spacing and sizing commands applied to
 * elements, and how a generated visualization is used.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
	public enum CompoundEditorTabPages
	{
		Interface,
		Hotkeys,
		VisualElemList
	}

	public enum DragType
	{
		IDLE,
		START,
		MOVE,
		OFFSET
	}

	public enum RuntimeConnectionState
	{
		Offline,
		RegisteringInVisualization,
		RegisteredInVisualization,
		Error
	}

	public enum RuntimeConnnectionErrorStates
	{
		None,
		UnknownError,
		RegistrationFailed,
		OnlineError,
		MissingVisualizationManager
	}

	public enum VisualCommandType
	{
		MakeVerticalSpacingEqual,
		MakeHorizontalSpacingEqual,
		IncreaseHorizontalSpacing,
		DecreaseHorizontalSpacing,
		RemoveHorizontalSpacing,
		IncreaseVerticalSpacing,
		DecreaseVerticalSpacing,
		RemoveVerticalSpacing,
		MakeSameWidth,
		MakeSameHeigth,
		MakeSameSize,
		SizeToGrid
	}

	public enum VisualizationGeneratedUsageType
	{
		IntegratedVisualization,
		OfflinePainting
	}
}
