using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
	sealed class TraceAppearanceRendererFactory : IPropertyViewRendererFactory
	{
		private TraceAppearanceRenderer _renderer = null;
		internal TraceAppearanceRendererFactory()
		{
			_renderer = new TraceAppearanceRenderer();
		}
		public IPropertyViewRenderer CreatePropertyViewRenderer(System.Guid guid)
		{
			// One renderer instance serves every request.
			return _renderer;
		}
	}
}
