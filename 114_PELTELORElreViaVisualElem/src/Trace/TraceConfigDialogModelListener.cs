using PELTELOR.ElreVia.VisualElem.Trace.TableModel;
namespace PELTELOR.ElreVia.VisualElem.Trace
{
	/// <summary>
	/// Extends the listener with the edit action that goes with a node selection.
	/// </summary>
	interface ITraceConfigDialogModelListener2 : ITraceConfigDialogModelListener
	{
		void TraceNodeSelected(ITraceNode selectedNode, EditAction eEditAction);		
	}

	/// <summary>
	/// The callbacks from the trace dialog model to its view.
	/// </summary>
	interface ITraceConfigDialogModelListener
	{
		/// <summary>
		/// Sets the specified editor position to the enabled/disabled state
		/// </summary>
		/// <param name="editorPosition">Specified editor position</param>
		/// <param name="bEnable">Set to true to enable, false for disable</param>
		void SetEnabled(EditorPosition editorPosition, bool bEnable);

		/// <summary>
		/// Displays an error message to the user, but does not change the state of the dialog. 
		/// Will be usually used when a trace node is selected before a previous update was complete
		/// </summary>
		void ShowErrorMessage(string stErrorMessage);

		/// <summary>
		/// Sets the table model to the control
		/// </summary>
		/// <param name="tableModel">controlling instance notifies this method about model change</param>
		void SetTableModel(RecordSetTreeTableModel tableModel, ITraceNode traceNode);

		/// <summary>
		/// Notifies about selecting trace node
		/// </summary>
		void TraceNodeSelected(ITraceNode selectedNode);

        /// <summary>
        /// Notifies about dialog usable state
        /// </summary>
        /// <remarks>"usable" means that a ITraceMgrPacket can be handled</remarks>
        void SetDialogUsable(bool bUsable);

        /// <summary>
        /// Query the filename where the update-trace-configuration file wants to be written to..
        /// </summary>
        /// <param name="stLastFilePath">The directory path that last was used.</param>
        /// <returns>The complete filename including the path where the file needs to be saved to or null to cancel the process.</returns>
        string GetFilenameToExport(string stLastFilePath);
	}
}
