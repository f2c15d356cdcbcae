using PELTELOR.ElreVia.Trace.Configuration.TableModel;

namespace PELTELOR.ElreVia.Trace.Configuration
{
	/// <summary>
	/// instance of this is used for drag and drop operation in TraceListEditor
	///</summary>
	public sealed class TraceDragDropDataObject : System.Windows.Forms.DataObject
	{
		/// <summary>
		/// Holds the dragged node together with the editor position the drag started from, which
		/// Origin exposes to the drop side.
		/// </summary>
		private ITraceNode _traceNode;
		private EditorPosition _eEditorPositionOrigin;

		internal TraceDragDropDataObject(ITraceNode traceNode, EditorPosition eEditorPositionOrigin)
		{
			_traceNode = traceNode;
			_eEditorPositionOrigin = eEditorPositionOrigin;
		}

		internal ITraceNode TraceNode
		{
			get
			{
				return _traceNode;
			}
		}

		internal EditorPosition Origin
		{
			get
			{
				return _eEditorPositionOrigin;
			}
		}
	}
}
