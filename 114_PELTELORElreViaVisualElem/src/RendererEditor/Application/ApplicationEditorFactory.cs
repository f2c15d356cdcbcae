using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
    /// <summary>
    /// This class is an concrete implementation of the IPropertyViewEditorFactory interface.
    /// This instance provides a combo box with the Applications from the containing Libraries.
    /// The value will be stored as string value, which must be fully qualified with the "."
    /// operator.
    /// </summary>
    internal sealed class ApplicationEditorFactory : IPropertyViewEditorFactory
    {
        /// <summary>
        /// A single editor is shared by every request. Its data source field is overwritten by each
        /// BeginEdit call.
        /// </summary>
        private ApplicationEditor _editor;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="icon">Default icon for the application combo box items.</param>
        /// <param name="iProjectHandle">project handle</param>
        /// <param name="stDataSource">data source object name to support browse applications.</param>
        /// <param name="acceptEditPostProcessor">A callback class that edits the application that should be changed during edit operation.</param>
        internal ApplicationEditorFactory(Icon icon, int iProjectHandle, string stDataSource, IAcceptEditPostProcessor acceptEditPostProcessor, IApplicationFilter applicationFilter)
        {
            // The filter may be null, in which case every application of the data source is
            // offered.
            _editor = new ApplicationEditor(icon, iProjectHandle, stDataSource, acceptEditPostProcessor, applicationFilter);
        }

        #region Interface members: IPropertyViewEditorFactory

        /// <summary>
        /// This method returns a ApplicationEditor in every case.
        /// </summary>
        /// <returns>IPropertyViewEditor</returns>
        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _editor;
        }
        #endregion
    }
}
