/*
 * Hands out trend-recording cell renderers. It creates one renderer from the given icon and
 * returns that same instance for every guid.
 */
using System;
using System.Drawing;
using System.Resources;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.TrendRecording2
{
    internal sealed class TrendRecording2RendererFactory : IPropertyViewRendererFactory
    {
        private TrendRecording2Renderer _renderer = null;                         // singleton here! tree does not realize whether it's actually a lost control

        internal TrendRecording2RendererFactory(Icon icon)
        {
            _renderer    = new TrendRecording2Renderer(icon);
        }

        #region IPropertyViewRendererFactory Members

        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _renderer;
        }
        #endregion IPropertyViewRendererFactory Members
    }
}
