/*
 * Supplies the property view with renderers and editors that are both a new
 * FrameReferenceRendererEditor, one class serving both roles. The guid argument is ignored, and
 * each call creates a fresh instance rather than sharing one.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor
{
	class FrameReferenceRendererEditorFactory : IPropertyViewRendererFactory, IPropertyViewEditorFactory
	{
		#region IPropertyViewEditorFactory Members

		public IPropertyViewEditor CreatePropertyViewEditor(System.Guid guid)
		{
			return new FrameReferenceRendererEditor();
		}

		#endregion

		#region IPropertyViewRendererFactory Members

		public IPropertyViewRenderer CreatePropertyViewRenderer(System.Guid guid)
		{
			return new FrameReferenceRendererEditor();
		}

		#endregion
	}
}
