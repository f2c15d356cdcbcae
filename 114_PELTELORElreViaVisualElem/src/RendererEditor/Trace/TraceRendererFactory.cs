/*
 * Builds a single TraceRenderer at construction and returns that same renderer for every guid.
 */
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
	sealed class TraceRendererFactory : IPropertyViewRendererFactory
	{
		private TraceRenderer _renderer = null;
		internal TraceRendererFactory()
		{
			_renderer = new TraceRenderer();
		}
		public IPropertyViewRenderer CreatePropertyViewRenderer(System.Guid guid)
		{
			return _renderer;
		}
	}
}
