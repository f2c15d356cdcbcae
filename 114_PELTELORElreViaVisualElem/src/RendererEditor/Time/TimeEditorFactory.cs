/*
 * Creates one TimeTreeTableViewEditor at construction and hands that same instance out for every
 * guid. The editor is shared by all cells.
 */
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
	sealed class TimeEditorFactory : IPropertyViewEditorFactory
	{
		private TimeTreeTableViewEditor _editor = null;
		public TimeEditorFactory(bool bMicroseconds)
		{
			_editor = new TimeTreeTableViewEditor(bMicroseconds);
		}
		public IPropertyViewEditor CreatePropertyViewEditor(System.Guid guid)
		{
			return _editor;
		}
	}
}
