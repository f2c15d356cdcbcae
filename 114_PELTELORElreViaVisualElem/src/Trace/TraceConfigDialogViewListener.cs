using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.Trace.Record;
using PELTELOR.ElreVia.VisualElem.Trace.TableModel;
using PELTELOR.ElreVia.VisualElem.Trace.Variable;

using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
	/// <summary>
	/// Three enums named EditorPosition exist, in the Trace, Appearance and Axis namespaces, and
	/// each has its own values. Qualify the name wherever more than one is in scope.
	/// </summary>
	public enum EditorPosition: int
	{
		Undefined = 0,
		AddVariable,
		DeleteVariable,
		CutVariable,
		CopyVariable,
		PasteVariable,
		ExportTraceConfiguration
	}

	public enum EditAction
	{
		None = 0,
		AddVariable,
		EditAppearance
	}

	/// <summary>
	/// Adds the edit action to the selection notification.
	/// </summary>
	internal interface ITraceConfigDialogViewListener2:ITraceConfigDialogViewListener
	{
		void TraceNodeSelected(ITraceNode selectedNode, int iSelectedNodesCount, EditAction eEditAction);		
	}

	/// <summary>
	/// The commands from the trace dialog view to its controller. Initialize receives the record
	/// and variable sub-listeners and whether the dialog is modal.
	/// </summary>
	internal interface ITraceConfigDialogViewListener
	{
		void Initialize(IRecordSettingsControlViewListener recordSettingsControlViewListener, IVariableSettingsControlViewListener variableSettingsControlViewListener, bool bModal);

		ITraceMgrPacket SaveChanges();

		/// <summary>
		///Called when a trace node is selected. 
		/// </summary>
		/// <param name="selectedNode">Selected node in tree table</param>
		/// <param name="iSelectedNodesCount">Number of selected nodes, if more than one node</param>
		void TraceNodeSelected(ITraceNode selectedNode, int iSelectedNodesCount);

		/// <summary>
		///Called when model wants to add new variable.
		/// </summary>
		/// <param name="copiedVariableNode"> if not null, contains configuration for new variable. </param>
		void AddVariable(VariableNode copiedVariableNode);

		void DeleteVariable();
		void ExportTraceConfiguration();

		/// <summary>
		/// Calculates the state of menu items
		/// </summary>
		void EnablePopupMenuEntries();
		void CutVariable();
		void CopyVariable();
		void PasteVariable();
		void TreeTableViewKeyDown(Keys keyCode, bool bControlPressed);

		/// <summary>
		/// Returns the URL of the online help document.
		/// </summary>
		string GetOnlineHelpUrl();
	
		void SetOwningEditor(IEditor editor);

		void BeforeClose();

		ITraceMgrPacket GetModifiedPackage();
	}
}
