/*
 * Operations the trace configuration dialog view calls on its controlling logic. It wires in the
 * controllers of the record, variable and appearance panels and of both axes, reacts to node
 * selection, key presses and popup menu requests, and carries out edits on variables and diagrams
 * such as add, delete, assign, cut, copy and paste. It returns the edited record through
 * SaveChanges or GetModifiedPackage, positions a selection with Select, and yields an online help
 * URL.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Trace.Configuration.TableModel;

using RecordConfig = PELTELOR.ElreVia.Trace.Configuration.Record;
using VariableConfig = PELTELOR.ElreVia.Trace.Configuration.Variable;
using AppearanceConfig = PELTELOR.ElreVia.Trace.Configuration.Appearance;
using AxisConfig = PELTELOR.ElreVia.Trace.Configuration.Appearance.Axis;
using TraceObjectApi = PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace.Configuration
{
	internal interface ITraceConfigDialogViewListener
	{
		void Initialize(RecordConfig.IRecordSettingsControlViewListener recordSettingsControlViewListener, VariableConfig.IVariableSettingsControlViewListener variableSettingsControlViewListener, AppearanceConfig.IAppearanceSettingsControlViewListener appearanceSettingsControlController, AxisConfig.IAxisSettingsControlViewListener timeAxisSettingsControlController, AxisConfig.IAxisSettingsControlViewListener yAxisSettingsControlController);

		TraceObjectApi.ITraceRecord6 SaveChanges();

		void TraceNodeSelected(EditorPosition eInWhichControl, ITraceNode selectedNode, int iSelectedNodesCount);

		void AddVariable(VariableNode copiedVariableNode);

		void AddNewVariable();

		void EnablePopupMenuEntries(EditorPosition eControlHavingFocus);

		void Cut();

		bool Copy();

		void Paste();

		void Delete();

		void TreeTableViewKeyDown(EditorPosition eForWhichControl, Keys keyCode, bool bControlPressed);

		string GetOnlineHelpUrl();

		TraceObjectApi.ITraceRecord6 GetModifiedPackage();

		void Select(int nListEntry, TraceObjectApi.InputPosition inputPosition, short sOffset, int nLength);

		void AddDiagram(DiagramNode copiedDiagramNode);

		void DeleteDiagram(bool bMoveOrphanedVariablesTo1stDiagram);

		void ResetAppearance();

		void AssignDiagram(TraceObjectApi.ITraceDiagram diagram);

		void AddExistingVariable(TraceObjectApi.ITraceVariable variable);

		/// <summary>
		/// The drag members name the control by EditorPosition and pass the TraceDragDropDataObject
		/// returned here on to GetDragDropEffects and EndDragDrop.
		/// </summary>
		TraceDragDropDataObject BeginDrag(EditorPosition eInWhichControl, out DragDropEffects eDragDropEffects);

		DragDropEffects GetDragDropEffects(EditorPosition eInWhichControl, ITraceNode traceNodePotentialDropTarget, TraceDragDropDataObject dataObject);

		void EndDragDrop(EditorPosition eInWhichControl, ITraceNode traceNodeDropTarget, TraceDragDropDataObject dataObject);

		void SetEnabled(bool bEnabled);
	}
}
