/*
 * Creates one TraceTreeTableViewEditor from the project handle, owning object guid and visual
 * element, and returns that shared editor for every guid.
 */
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
	sealed class TraceEditorFactory : IPropertyViewEditorFactory
	{
		private TraceTreeTableViewEditor _editor = null;
		public TraceEditorFactory(int nProjectHandle, System.Guid owningObjectGuid, GenericVisualElem genericVisualElem)
		{
			_editor = new TraceTreeTableViewEditor(nProjectHandle, owningObjectGuid, genericVisualElem);
		}
		public IPropertyViewEditor CreatePropertyViewEditor(System.Guid guid)
		{
			return _editor;
		}
	}
}
