namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	/// <summary>
	/// A control of an editor page that can select all its items and delete the selected ones;
	/// each action is paired with a state property that reports whether it is available.
	/// </summary>
	public interface ICommands
	{
		bool CanDelete { get; }

		bool CanSelectAll { get; }

		void SelectAll();

		void DeleteSelectedItems();
	}
}
