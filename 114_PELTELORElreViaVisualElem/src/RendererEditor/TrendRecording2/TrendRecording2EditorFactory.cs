/*
 * Builds one trend-recording editor in its constructor, passing along the icon, project handle,
 * visualization guid and element, and returns that same editor for every guid.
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
	internal sealed class TrendRecording2EditorFactory : IPropertyViewEditorFactory
    {
        /// <summary>
        /// Shared by all callers, so the editor's per-edit fields describe the edit begun most
        /// recently.
        /// </summary>
        private TrendRecording2Editor _editor;              

        internal TrendRecording2EditorFactory(Icon icon, int iProjectHandle, Guid gdVisualization, GenericVisualElem genericVisualElem)
        {
            _editor = new TrendRecording2Editor(icon, iProjectHandle, gdVisualization, genericVisualElem);
        }
        #region IPropertyViewEditorFactory Members

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _editor;
        }
        #endregion IPropertyViewEditorFactory Members
    }
}
