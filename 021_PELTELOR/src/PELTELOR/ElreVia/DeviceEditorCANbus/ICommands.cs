namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Each action is paired with a state property that reports whether the action is currently
	/// available.
	/// </summary>
	public interface ICommands
	{
        /// <summary>
        /// State on whether items can be deleted.
        /// </summary>
        bool CanDelete { get; }
        /// <summary>
        /// State on whether the entire view can be marked.
        /// </summary>
        bool CanSelectAll { get; }
        /// <summary>
        /// Markes the current view entire.
        /// </summary>
		void SelectAll();
        /// <summary>
        /// Deletes the selected items.
        /// </summary>
		void DeleteSelectedItems();
	} // interface ICommands
}
