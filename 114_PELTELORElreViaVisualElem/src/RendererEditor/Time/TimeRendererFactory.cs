/*
 * Builds one TimeRenderer for the given resolution at construction and returns that shared
 * instance for every guid.
 */
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
	sealed class TimeRendererFactory : IPropertyViewRendererFactory
	{
		private TimeRenderer _renderer = null;
		internal TimeRendererFactory(bool bMicroseconds)
		{
			_renderer = new TimeRenderer(bMicroseconds);
		}
		public IPropertyViewRenderer CreatePropertyViewRenderer(System.Guid guid)
		{
			return _renderer;
		}
	}
}
