/*
 * Creates one TraceAppearanceTreeTableViewEditor for the given project handle and owning object
 * guid, and returns that shared editor for every guid.
 */
using System;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
	sealed class TraceAppearanceEditorFactory : IPropertyViewEditorFactory
	{
		private TraceAppearanceTreeTableViewEditor _editor = null;
		public TraceAppearanceEditorFactory(int nProjectHandle, Guid owningObjectGuid)
		{
			_editor = new TraceAppearanceTreeTableViewEditor(nProjectHandle, owningObjectGuid);
		}
		public IPropertyViewEditor CreatePropertyViewEditor(System.Guid guid)
		{
			return _editor;
		}
	}
}
