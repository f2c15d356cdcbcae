/*
 * Callbacks from trace configuration dialog logic to its view: it toggles visibility and
 * enablement by EditorPosition, shows error text, supplies record or presentation tree table
 * models, reports node selection, and offers diagrams and variables available for assignment.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Trace.Configuration.TableModel;

using TraceObjectApi = PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace.Configuration
{
	internal interface ITraceConfigDialogModelListener
	{
		void SetVisible(EditorPosition editorPosition, bool bVisible);

		void SetEnabled(EditorPosition editorPosition, bool bEnable);

		void ShowErrorMessage(string stErrorMessage);

		void SetTableModel(RecordSetTreeTableModel tableModel, ITraceNode traceNode);

		void SetTableModel(TracePresentationTreeTableModel tableModel);

		void TraceNodeSelected(EditorPosition eInWhichControl, ITraceNode selectedNode);

		void SetAssignableDiagrams(ICollection<TraceObjectApi.ITraceDiagram> diagrams);

		void SetAssignableVariables(ICollection<TraceObjectApi.ITraceVariable> variables);

		void TraceVariableSelected(bool bEnabled);
	}
}
